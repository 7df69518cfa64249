/*
 * Builds a swinging light piece: it is placed at fixed offsets, given a 0.05 mass rigidbody,
 * hinged at local point (0.02, 0.26, 0) and drawn with the gyro_lighting_part1 sprite.
 */
using UnityEngine;

public class Light1 : Part {

    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = -1.003227f;
    [SerializeField]
    private float _y = 0.412035f;
    [SerializeField]
    private float _z = -0.007f;
    [SerializeField]
    private float _angle = 315.0f;
    [SerializeField]
    private float _mass = 0.05f;
    [SerializeField]
    private float _anchorX = 0.02f;
    [SerializeField]
    private float _anchorY = 0.26f;

    public override void Init() {
        SetPos(_x, _y, _z, _angle);
        SetRigid(_mass, false, true, CollisionDetectionMode.ContinuousDynamic);
        // Only x and y of the anchor come from the serialized fields; z is fixed at zero, and the
        // other values are passed as literals.
        SetHinge(new Vector3(_anchorX, _anchorY, 0.0f), true, -10.0f, 0.0f, false, 0.0f, 0.0f, false, Vector3.zero);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_lighting_part1");
    }

}
