/*
 * Rocket body part that holds the rigidbody, joint, collider and constant force, and tracks ground
 * contact for the player.
 */
using UnityEngine;

public class RocketRest : Part {

    public enum State { idle }

    [SerializeField]
    float _liftForce;

    [SerializeField]
    float _size = 10f;

    [SerializeField]
    float _x = -0.1062088f;

    [SerializeField]
    float _y = -0.8412666f;

    [SerializeField]
    float _z = -0.0003f;

    [SerializeField]
    float _mass = 5f;

    [SerializeField]
    float _runForce = 300f;

    [SerializeField]
    float _animSpeed = 6f;

    /// <summary>
    /// When a ConstantForce component exists, its y force is the stored value; _liftForce only
    /// caches it, or holds the value when there is no component.
    /// </summary>
    public override float liftForce {
        get {
            if (constantForce) {
                _liftForce = constantForce.force.y;
            }
            return _liftForce;
        }
        set {
            // Positive lift is rescaled while the player is cold, and a coldDown of 0 is treated
            // as 1. Example: 100 with refMaxAltitude 30, refAltitude 10 and coldDown 1.5 gives 100
            // × 3 / 1.5 = 200.
            if (player.cold && value > 0f) {
                value *= player.refMaxAltitude / player.refAltitude / (player.param.coldDown == 0f ? 1f : player.param.coldDown);
            }
            if (constantForce) {
                Vector3 force = constantForce.force;
                force.y = value;
                constantForce.force = force;
            }
            _liftForce = value;
        }
    }

    /// <summary>
    /// Forward force works in the same way on the x component.
    /// </summary>
    public override float runForce {
        get {
            if (constantForce) {
                _runForce = constantForce.force.x;
            }
            return _runForce;
        }
        set {
            if (constantForce) {
                Vector3 force = constantForce.force;
                force.x = value;
                constantForce.force = force;
            }
            _runForce = value;
        }
    }

    public override void Init() {
        SetPos(_x, _y, _z, 0f, 0f, 0f);
        SetRigid(_mass, false, true, CollisionDetectionMode.ContinuousDynamic);
        SetJoint();
        SetCollider(new Vector3(0f, -0.8f, 0.5f), 1.6f, "Hover", false);
        // Adds the force component with zero vectors, so lift and run force start at 0 until the
        // setters above write them.
        SetForce(default(Vector3), default(Vector3), default(Vector3));
        SetAnim("Sprite Collections/Player/RocketAnim", _size, _animSpeed, new string[] { "Rocket1", "Rocket2", "Rocket3", "Rocket4" });
    }

    /// <summary>
    /// Touching Ground marks the player as grounded. A crash happens on any collision after a win,
    /// or on ground contact while dying or frozen.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        Ground g = collision.gameObject.GetComponent<Ground>();
        if (g != null) {
            player.onGround = true;
        }
        if (player.win || (g != null && (player.dying || player.frozen))) {
            vehicle.Crash(collision);
        }
    }

    void OnCollisionExit(Collision collision) {
        Ground g = collision.gameObject.GetComponent<Ground>();
        if (g != null) {
            player.onGround = false;
        }
    }
}
