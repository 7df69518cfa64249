/*
 * Init places the jet at its serialized offsets, with z defaulting to 0, and passes SetAnim the
 * HoverAnim collection, _animSpeed and "Jet".
 */
using UnityEngine;

public class WingJet : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -4.017624f;
    [SerializeField] float _y = -1.35276f;

    [SerializeField] float _animSpeed = 15;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/HoverAnim", _size, _animSpeed, new string[] { "Jet" });
    }
}
