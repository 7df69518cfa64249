/*
 * Draws the wheel frame sprite at fixed serialized offsets, tilted -15 degrees, with no physics
 * components set up here.
 */
using UnityEngine;

public class Rack : Part {

    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = -1.011574f;
    [SerializeField]
    private float _y = -1.072505f;
    [SerializeField]
    private float _z = 0.0001f;
    [SerializeField]
    private float _angle = -15.0f;

    public override void Init() {
        SetPos(_x, _y, _z, _angle);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_wheels_frame");
    }

}
