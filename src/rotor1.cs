/*
 * Animates a rotor at _rotorSpeed and exposes two forces: lift along the body's local y axis and
 * run along world x, each mirrored into a ConstantForce when one exists.
 */
using UnityEngine;

public class Rotor1 : Part {

    [SerializeField]
    private float _z;
    /// <summary>
    /// These two fields have no initializer, so both start at zero and the properties return 0
    /// until a value is set or read back from a ConstantForce.
    /// </summary>
    [SerializeField]
    private float _liftForce;
    [SerializeField]
    private float _runForce;
    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = 0.6114845f;
    [SerializeField]
    private float _y = 5.367856f;
    [SerializeField]
    private float _angle = -15.0f;
    [SerializeField]
    private float _rotorSpeed = 30.0f;

    public override float liftForce {
        get {
            // relativeForce is applied in the body's local space, so lift follows the rotor's
            // tilt.
            if (constantForce) {
                _liftForce = constantForce.relativeForce.y;
            }
            return _liftForce;
        }
        set {
            if (constantForce) {
                // The setter replaces the whole vector, so any x or z component already on
                // relativeForce is cleared.
                constantForce.relativeForce = new Vector3(0.0f, value, 0.0f);
            }
            _liftForce = value;
        }
    }

    public override float runForce {
        get {
            if (constantForce) {
                _runForce = constantForce.force.x;
            }
            return _runForce;
        }
        set {
            if (constantForce) {
                // force is in world space, and writing it discards any y or z the ConstantForce
                // held.
                constantForce.force = new Vector3(value, 0.0f, 0.0f);
            }
            _runForce = value;
        }
    }

    public override void Init() {
        SetPos(_x, _y, _z, _angle, 0.0f, 0.0f);
        SetAnim("Sprite Collections/Player/GyroAnim", _size, _rotorSpeed, "Rotor1");
        SetCollider(Vector3.zero, 0.0f, "Wheel", false);
    }

}
