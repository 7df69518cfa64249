/*
 * Init places the part at its own offsets with zero rotation, then passes SetAnim the OrniAnim
 * collection, _flapSpeed and the single name "Solar1F".
 */
using UnityEngine;

public class OrnSolar1F : Part
{
    [SerializeField] float _size = 10;
    [SerializeField] float _x = 1.125351f;
    [SerializeField] float _y = -1.241776f;
    [SerializeField] float _z = -0.0004f;
    [SerializeField] float _flapSpeed = 30;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetAnim("Sprite Collections/Player/OrniAnim", _size, _flapSpeed, new string[] { "Solar1F" });
    }
}
