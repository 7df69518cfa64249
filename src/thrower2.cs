using UnityEngine;

/// <summary>
/// Runs a thrower arm as a hinged rigid piece until Strike. Strike switches to clip 1, parents the
/// arm to the body near hand4 and strips its physics. When that clip finishes, CompleteDelegate
/// returns to clip 0, parents the arm to hand5 and rebuilds the rigidbody, hinge and torque.
/// </summary>
public class Thrower2 : Part {

    /// <summary>
    /// Starts at zero; the getter refreshes it from torque.z while a ConstantForce exists, and
    /// CompleteDelegate reuses it.
    /// </summary>
    [SerializeField]
    private float _angleForce;
    [SerializeField]
    private float _size = 10.0f;
    [SerializeField]
    private float _x = -2.658939f;
    [SerializeField]
    private float _y = -0.5668974f;
    [SerializeField]
    private float _z = -0.008f;
    [SerializeField]
    private float _angle = -70.0f;
    [SerializeField]
    private float _mass = 0.05f;
    [SerializeField]
    private float _anchorX = -0.24f;
    [SerializeField]
    private float _anchorY = 1.67f;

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
        SetRigid(_mass, false, true, CollisionDetectionMode.ContinuousDynamic);
        SetHinge(new Vector3(_anchorX, _anchorY, 0.0f), true, -10.0f, 0.0f, false, 0.0f, 0.0f, false, Vector3.zero);
        SetAnim("Sprite Collections/Player/GyroAnim", _size, 24.0f, "Thrower2", "Strike2");
    }

    public override void Strike() {
        if (detached) {
            return;
        }
        // Clip index 1 is Strike2, the second name given to SetAnim in Init.
        clip = 1;
        // Reassigned on each strike, so only this handler fires when the strike clip ends.
        anim.animationCompleteDelegate = CompleteDelegate;

        transform.parent = vehicle.body.transform;
        // World position comes from hand4 plus 0.2 on x and y, after reparenting to the body.
        transform.position = ((Gyro)vehicle).hand4.transform.position + new Vector3(0.2f, 0.2f, 0.0f);
        // The dependents of the Rigidbody go first; all three removals take effect at the end of
        // the frame.
        Destroy(constantForce);
        Destroy(hingeJoint);
        Destroy(rigidbody);
    }

    void CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
        if (detached) {
            return;
        }
        // Back to the idle clip, Thrower2, before the arm is reattached.
        clip = 0;
        transform.parent = ((Gyro)vehicle).hand5.transform;
        SetPos(_x, _y, _z, _angle);
        SetRigid(_mass, false, true, CollisionDetectionMode.ContinuousDynamic);
        SetHinge(new Vector3(_anchorX, _anchorY, 0.0f), true, -10.0f, 0.0f, false, 0.0f, 0.0f, false, Vector3.zero);
        // Reapplies the cached torque, because the component holding it was destroyed during the
        // strike.
        SetForce(new Vector3(0.0f, 0.0f, _angleForce));
    }

}
