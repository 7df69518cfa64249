/*
 * Draws a ski with a "Ski" collider and, on each physics step while still attached, turns its
 * modifier on near the ground and off higher up; angleForce mirrors a z torque.
 */
using UnityEngine;

public class Ski1 : Part {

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
        SetCollider(Vector3.zero, 1.0f, "Ski", false);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_skis_1");
    }

    void FixedUpdate() {
        if (detached) {
            return;
        }
        // Either test is enough: grounded, or below altitude 6. For example, airborne at 5.9 adds
        // the modifier and 6.0 removes it.
        if (player.onGround || player.altitude < 6.0f) {
            // Called on every physics step while the condition holds, not only when it first
            // becomes true.
            AddModifier();
        } else {
            RemoveModifier();
        }
    }
}
