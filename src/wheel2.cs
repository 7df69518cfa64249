/*
 * Draws a wheel sprite and spins it every physics step while still attached, faster with the
 * vehicle's wheel rpm. It also turns the modifier on near the ground, and mirrors hinge motor
 * force and world-x run force into fields.
 */
using UnityEngine;

public class Wheel2 : Part {

    [SerializeField]
    private float _force;
    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = -1.579952f;
    [SerializeField]
    private float _y = -1.982507f;
    [SerializeField]
    private float _z = 0.0002f;
    [SerializeField]
    private float _pedal = 5f;

    public float wheelForce {
        get {
            if (hingeJoint) {
                _pedal = hingeJoint.motor.force;
            }
            return _pedal;
        }
        set {
            if (hingeJoint) {
                // JointMotor is a value type: copy it, set force, then assign it back, or the
                // hinge keeps the old motor.
                JointMotor hingeMotor = hingeJoint.motor;
                hingeMotor.force = value;
                hingeJoint.motor = hingeMotor;
            }
            _pedal = value;
        }
    }

    public override float runForce {
        get {
            if (constantForce) {
                _force = constantForce.force.x;
            }
            return _force;
        }
        set {
            if (constantForce) {
                constantForce.force = new Vector3(value, 0.0f, 0.0f);
            }
            _force = value;
        }
    }

    public override void Init() {
        SetPos(_x, _y, _z, 0.0f);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_wheels_2");
    }

    void FixedUpdate() {
        if (detached) {
            return;
        }
        // Modifier is on when grounded or below altitude 6, and is re-sent every step.
        if (player.onGround || player.altitude < 6.0f) {
            AddModifier();
        } else {
            RemoveModifier();
        }
        float power = 40.0f;
        // Without a wheelCol, or with rpm of 1 or less, the wheel turns at the default 40.
        if (vehicle.wheelCol && vehicle.wheelCol.wheel.rpm > 1.0f) {
            power = vehicle.wheelCol.wheel.rpm;
        }
        // Inside FixedUpdate, Time.deltaTime is the fixed timestep. At 0.02 s, the default 40
        // turns the wheel -1.6 degrees per step.
        transform.Rotate(0.0f, 0.0f, -2.0f * power * Time.deltaTime);
    }

}
