/*
 * Hover body part whose lift and run properties mirror the y and x of a constantForce. Collision
 * callbacks reset the Hover's jump count, zero lift on ground contact, restore the vehicle's idle
 * force on leaving ground and trigger crashes. FixedUpdate publishes the ground flag those
 * callbacks set and then clears it.
 */
using UnityEngine;

public class HoverRest : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -0.6085815f;
    [SerializeField] float _y = -1.568162f;

    [SerializeField] float _mass = 5f;
    [SerializeField] float _liftForce = 50f;
    [SerializeField] float _runForce = 50f;

    /// <summary>
    /// Set by collision callbacks and cleared by FixedUpdate after it is published.
    /// </summary>
    private bool _onGround;

    public override float liftForce
    {
        get
        {
            if (constantForce) _liftForce = constantForce.force.y;
            return _liftForce;
        }
        set
        {
            // Cold example: 50 * 200 / 100 / coldDown 4 = 25. A coldDown of 0 counts as 1.
            if (player.cold && value > 0)
                value *= player.refMaxAltitude / player.refAltitude / (player.param.coldDown == 0 ? 1 : player.param.coldDown);

            if (constantForce)
            {
                var force = constantForce.force;
                force.y = value;
                constantForce.force = force;
            }
            _liftForce = value;
        }
    }

    public override float runForce
    {
        get
        {
            if (constantForce) _runForce = constantForce.force.x;
            return _runForce;
        }
        set
        {
            if (constantForce)
            {
                var force = constantForce.force;
                force.x = value;
                constantForce.force = force;
            }
            _runForce = value;
        }
    }

    public override void Init()
    {
        SetPos(_x, _y, _z, 0, 0, 0);
        SetCollider(new Vector3(0.9f, 0, 0), 2f, "Hover");
        SetRigid(_mass, true, true, CollisionDetectionMode.ContinuousDynamic);
        SetForce(new Vector3(), new Vector3(), new Vector3());
        SetJoint();
        SetSprite("Sprite Collections/Player/Hover Data/Hover", _size, "hover_carcass");
    }

    void OnCollisionEnter(Collision collision)
    {
        ((Hover)vehicle).jumpCount = 0;

        var ground = collision.gameObject.GetComponent<Ground>();
        if (ground != null)
        {
            _onGround = true;
            liftForce = 0;
        }
        
        // A win crashes on any contact; dying or frozen crashes only on ground contact.
        if (player.win || ((ground != null) && (player.dying || player.frozen)))
            vehicle.Crash(collision);
        
    }

    void OnCollisionStay(Collision collision)
    {
        ((Hover)vehicle).jumpCount = 0;

        var ground = collision.gameObject.GetComponent<Ground>();
        if (ground != null)
        {
            _onGround = true;
            // While touchFlag is set, lift is kept as it is while resting on ground.
            if (!player.touchFlag)
            {
                liftForce = 0;
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        var ground = collision.gameObject.GetComponent<Ground>();

        if (ground != null)
        {
            // Restores only near-zero lift, such as the zero set on landing.
            if (liftForce > -1 && liftForce < 1)
            {
                liftForce = vehicle.param.forceOnIdle;
            }
        }
    }

    void FixedUpdate()
    {
        // Unity runs collision callbacks after FixedUpdate in each physics step, so this publishes
        // the contacts from the last step.
        player.onGround = _onGround;
        _onGround = false;
    }
}
