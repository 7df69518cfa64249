/*
 * Shares OrnWing2F's default offsets. Init passes SetAnim the OrniAnim collection, _flapSpeed and
 * the single name "Wing3F".
 */
using UnityEngine;

public class OrnWing3F : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -3.913902f;
    [SerializeField] float _y = -0.306077f;
    [SerializeField] float _z = -0.0003f;
    [SerializeField] float _flapSpeed = 30;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/OrniAnim", _size, _flapSpeed, new string[] { "Wing3F" });
    }
}
