/*
 * Init places the turbine at offsets shared with Turbine2 to Turbine4 and passes SetAnim the
 * HoverAnim collection, _rotorSpeed and "Turbine1".
 */
using UnityEngine;

public class Turbine1 : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -3.500154f;
    [SerializeField] float _y = 0.665617f;
    [SerializeField] float _z = -0.0001f;

    [SerializeField] float _rotorSpeed = 20;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/HoverAnim", _size, _rotorSpeed, new string[] { "Turbine1" });
    }
}
