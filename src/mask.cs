/*
 * Draws a fixed sprite from the gyro collection at serialized offsets, tilted -15 degrees, with no
 * rigidbody or collider.
 */
using UnityEngine;

public class Mask : Part {

    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = 0.603735f;
    [SerializeField]
    private float _y = 2.37016f;
    [SerializeField]
    private float _z = -0.001f;
    [SerializeField]
    private float _angle = -15.0f;

    // Use this for initialization
    public override void Init() {
        // The small negative z of -0.001 is passed to SetPos along with the x and y offsets.
        SetPos(_x, _y, _z, _angle);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_birdthrower_3_f");
    }

}
