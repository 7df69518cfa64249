/*
 * Wheel sprite part that spins each physics step at the rpm of vehicle.wheelCol's wheel. It
 * toggles a modifier based on ground contact or an altitude under 6, and wheelForce mirrors a
 * hinge motor's force.
 */
using UnityEngine;

public class Wheel3 : Part
{
    [SerializeField] float _force;

    [SerializeField] float _size = 10;
    [SerializeField] float _x = -1.579952f;
    [SerializeField] float _y = -1.982507f;
    [SerializeField] float _z = 0.0002f;

    [SerializeField] float _pedal = 5;

    public float wheelForce
    {
        get
        {
            if (hingeJoint) _pedal = hingeJoint.motor.force;
            return _pedal;
        }
        set
        {
            if (hingeJoint)
            {
                // JointMotor is a struct, so the copy is edited and then assigned back.
                var motor = hingeJoint.motor;
                motor.force = value;
                hingeJoint.motor = motor;
            }
            _pedal = value;
        }
    }

    public override float runForce
    {
        get
        {
            if (constantForce) _force = constantForce.force.x;
            return _force;
        }
        set
        {
            // Replaces the whole force vector, so y and z become 0.
            if (constantForce) constantForce.force = new Vector3(value, 0, 0);
            _force = value;
        }
    }

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_wheels_3");
    }

    void FixedUpdate()
    {
        if (detached) return;

        if (player.onGround || player.altitude < 6)
            AddModifier();
        else
            RemoveModifier();

        var speed = 50f;
        if (vehicle.wheelCol && vehicle.wheelCol.wheel.rpm > 1) speed = vehicle.wheelCol.wheel.rpm;

        // Example: an rpm of 120 with a 0.02 step turns -2 * 120 * 0.02 = -4.8 degrees. An rpm of
        // 1 or less, or no wheelCol, uses 50.
        transform.Rotate(0f, 0f, -2f * speed * Time.deltaTime);
    }
}
