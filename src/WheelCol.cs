/*
 * Shares Wheel3's default offsets. Init passes SetPos 0, 90, -20 where every other part passes
 * zeros, then calls SetWheel.
 */
using UnityEngine;

public class WheelCol : Part
{
    [SerializeField] float _x = -1.579952f;
    [SerializeField] float _y = -1.982507f;
    [SerializeField] float _z = 0;

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 90, -20);
        SetWheel(0.04f, new Vector3(0, 0, 0), 1.2f);
    }
}
