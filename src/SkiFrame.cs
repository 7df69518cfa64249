/*
 * Draws the ski frame sprite at fixed serialized offsets and a 345-degree angle, and exposes a
 * z-axis torque, angleForce, read from and written to the ConstantForce when one exists.
 */
using UnityEngine;

public class SkiFrame : Part {

    [SerializeField]
    private float _z;
    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = -1.054103f;
    [SerializeField]
    private float _y = -1.214633f;
    [SerializeField]
    private float _angle = 345.0f;
    [SerializeField]
    private float _angleForce = -230.0f;

    public float angleForce {
        get {
            // Unity's bool test on a component is false when it is missing or destroyed, so the
            // field then answers alone, starting at -230.
            if (constantForce) {
                _angleForce = constantForce.torque.z;
            }
            return _angleForce;
        }
        set {
            if (constantForce) {
                constantForce.torque = new Vector3(0.0f, 0.0f, value);
            }
            _angleForce = value;
        }
    }

    public override void Init() {
        SetPos(_x, _y, _z, _angle);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_skis_frame");
    }

}
