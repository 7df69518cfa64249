/*
 * Init places the trace at its serialized offsets, with z defaulting to 0, and passes SetAnim the
 * HoverAnim collection, _animSpeed and "Trace".
 */
using UnityEngine;

public class TurbineTrace : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -10.57928f;
    [SerializeField] float _y = 0.6781025f;

    [SerializeField] float _animSpeed = 10;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/HoverAnim", _size, _animSpeed, new string[] { "Trace" });
    }
}
