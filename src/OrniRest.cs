/*
 * Orni body part whose lift and run properties mirror the y and x of a constantForce. Lift set
 * above zero is scaled while the player is cold. Unlike HoverRest, it writes player.onGround
 * directly from ground enter and exit, and any ground contact crashes the vehicle.
 */
using UnityEngine;

public class OrniRest : Part
{
    [SerializeField] float _z;
    [SerializeField] float _size = 10;
    [SerializeField] float _x = -1.390936f;
    [SerializeField] float _y = 0.6501589f;

    [SerializeField] float _mass = 5f;
    [SerializeField] float _liftForce = 50f;
    [SerializeField] float _runForce = 50f;

    public override float liftForce
    {
        get
        {
            // Reading back from the component keeps the field in step with force changes made
            // outside this property.
            if (constantForce) _liftForce = constantForce.force.y;
            return _liftForce;
        }
        set
        {
            // Cold example: 50 * 200 / 100 / coldDown 4 = 25. A coldDown of 0 counts as 1, and
            // zero or negative lift is never scaled.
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
        SetRigid(_mass, true, true, CollisionDetectionMode.ContinuousDynamic);
        // The collider is set after SetRigid here, the reverse of HoverRest's order.
        SetCollider(new Vector3(), 0, "wheel");
        SetJoint();
        SetForce(new Vector3(), new Vector3(), new Vector3());
        SetSprite("Sprite Collections/Player/Orni Data/Orni", _size, "orn_carcass_1");
    }

    void OnCollisionEnter(Collision collision)
    {
        var ground = collision.gameObject.GetComponent<Ground>();
        if (ground != null)
            player.onGround = true;

        // Any ground contact crashes, and so does any contact after a win.
        if ((ground != null) || player.win)
            vehicle.Crash(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        var ground = collision.gameObject.GetComponent<Ground>();
        if (ground != null)
            player.onGround = false;
    }
}
