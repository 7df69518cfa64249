/*
 * The plane's main physical body: Init gives it a Rigidbody, a wheel-friction collider, a fixed
 * joint to its rest, a ConstantForce and the plane_carcass_1 sprite. Lift and run force are kept
 * in that ConstantForce's Y and X components. Touching the ground marks the player as grounded and
 * crashes the vehicle, and after a win any collision crashes it.
 */
using UnityEngine;

public class PlaneRest : Part
{
	//local---
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = -0.7688675f;	
	[SerializeField]
	float _y = -0.841608f;	
	[SerializeField]
	float _z = 0.0001f;

	[SerializeField]
	float _mass = 5;
	[SerializeField]
	float _liftForce = 50;
	[SerializeField]
	float _runForce = 50;	
	//-------
	
	public override float liftForce
	{
		get
		{
			if (constantForce)
			{
				_liftForce = constantForce.force.y;
			}
			
			return _liftForce;
		}
		
		set
		{
			// While the player is cold, positive lift is scaled by refMaxAltitude / refAltitude /
			// coldDown, with a coldDown of 0 counted as 1; with 100, 25 and 2 a lift of 50 becomes
			// 100.
			if (player.cold && value > 0)
			{
				value *= player.refMaxAltitude / player.refAltitude / (player.param.coldDown == 0 ? 1 : player.param.coldDown);
			}
			
			if (constantForce)
			{
				Vector3 f = constantForce.force;
				f.y = value;
				constantForce.force = f;
			}
			
			_liftForce = value;
		}
	}
	
	public override float runForce
	{
		get 
		{
			if (constantForce)
			{
				_runForce = constantForce.force.x;
			}
			
			return _runForce;
		}
		
		set 
		{ 
			if (constantForce)
			{
				Vector3 f = constantForce.force;
				f.x = value;
				constantForce.force = f;
			}
			
			_runForce = value;
		}
	}
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);	
		SetRigid (_mass, true);
		SetCollider (default (Vector3), 0, "wheel");
		SetJoint ();
		// Starts with zero force; liftForce and runForce fill it in later.
		SetForce (default (Vector3), default (Vector3), default (Vector3));	
		SetSprite ("Sprite Collections/Player/Plane Data/Plane", _size, "plane_carcass_1");
	}
	
	void OnCollisionEnter (Collision collision)
    {
        Ground ground = collision.gameObject.GetComponent <Ground>();

        if (ground != null)
        {
            player.onGround = true;
        }
    
        if (ground != null || player.win)
        {
            vehicle.Crash (collision);
        }
    }
	
	void OnCollisionExit (Collision collision)
	{
        Ground ground = collision.gameObject.GetComponent <Ground>();
 	
        if (ground != null)
        {
            player.onGround = false;
        }
	}
}
