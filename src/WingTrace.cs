/*
 * Init places the trace at its serialized offsets and passes SetAnim the HoverAnim collection,
 * _animSpeed and the single name "JetTrace".
 */
using UnityEngine;

public class WingTrace : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -9.70537f;
    [SerializeField] float _y = -6.037875f;
    [SerializeField] float _z = -0.0001f;

    [SerializeField] float _animSpeed = 20;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/HoverAnim", _size, _animSpeed, new string[] { "JetTrace" });
    }
}
