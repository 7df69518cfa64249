/*
 * Shares OrnWing3B's default offsets. Init passes SetAnim the OrniAnim collection, _flapSpeed and
 * the single name "Wing2B".
 */
using UnityEngine;

public class OrnWing2B : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -3.943134f;
    [SerializeField] float _y = 0.6764727f;
    [SerializeField] float _z = 0.0002f;
    [SerializeField] float _flapSpeed = 30;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/OrniAnim", _size, _flapSpeed, new string[] { "Wing2B" });
    }
}
