/*
 * Drives the gyro body. Its force properties edit single components of the attached ConstantForce.
 * Contact with Ground either launches a pogo jump or crashes the vehicle. FixedUpdate publishes
 * the ground state and steers the tilt back toward a target angle. The collision callbacks set
 * _onGround, and FixedUpdate consumes and clears it, so player.onGround reflects the contacts
 * reported since the previous physics step.
 */
using UnityEngine;

public class GyroRest : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = 0.2390575f;
	[SerializeField] float _y = 1.946423f;
	[SerializeField] float _z;
	[SerializeField] float _angle = -15f;
	[SerializeField] float _mass = 3f;
	[SerializeField] float _liftForce;
	[SerializeField] float _runForce;
	[SerializeField] float _angleForce;

	bool _onGround;

	public override float liftForce
	{
		get
		{
			if (constantForce)
			{
				// Unlike Doc, lift here is the world force.y and not the relative force.
				_liftForce = constantForce.force.y;
			}
			return _liftForce;
		}
		set
		{
			if (player.cold && value > 0)
			{
				// Only positive lift is scaled, and a zero coldDown counts as 1. For example, lift
				// 10 with refMaxAltitude/refAltitude equal to 2 and coldDown 4 becomes 5.
				value = value * player.refMaxAltitude/player.refAltitude/(player.param.coldDown == 0 ? 1 : player.param.coldDown);
			}
			if (constantForce)
			{
				Vector3 force = constantForce.force;
				// Changes only y, so the run force in x is kept.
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
				Vector3 force = constantForce.force;
				// Changes only x, so the lift in y is kept.
				force.x = value;
				constantForce.force = force;
			}
			_runForce = value;
		}
	}

	public float angleForce
	{
		get
		{
			if (constantForce)
			{
				_angleForce = constantForce.torque.z;
			}
			return _angleForce;
		}
		set
		{
			if (constantForce)
			{
				constantForce.torque = new Vector3(0, 0, value);
			}
			_angleForce = value;
		}
	}

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(_mass, true);
		SetCollider(new Vector3(), 0f, "wheel");
		SetJoint();
		SetForce(new Vector3(0, 0, _angleForce), new Vector3(_runForce, _liftForce));
		SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_carcass");
	}
	
	#region Collision

	void OnCollisionEnter(Collision collision)
	{
		var ground = collision.gameObject.GetComponent<Ground>();
		// A Ground hit while not frozen or tumbling, with a nonzero param.jump, bounces the
		// vehicle and plays the pogo sound. OnCollisionStay repeats this on every step of contact.
		if (ground != null && !player.frozen && !player.tumbling && vehicle.param.jump != 0)
		{
			player.landing = true;
			player.landingTime = 0;
			vehicle.SetVerticalVelocity(vehicle.param.jump);
			vehicle.SetHorizontalVelocity(vehicle.param.jumpHorizontal);
			Game.player.PlayClipOnce(Player.soundData.gyro_pogo, Player.soundData.gyro_pogoVolume);
			Game.TriggerPlayerJumpAtPogo();
		}

		// Crashes on ground when frozen, tumbling, dying or without a chassis, and on any
		// non-ground contact after a win. The pogo check above does not test dying, so both can
		// run for the same contact.
		if ((ground != null && (player.frozen || player.tumbling || vehicle.chassis == null || player.dying)) ||
				(player.win && ground == null))
			vehicle.Crash(collision);
		
		if (ground!= null)
		{
			_onGround = true;
		}
	}

	void OnCollisionStay(Collision collision)
	{
		var ground = collision.gameObject.GetComponent<Ground>();
		if (ground != null && !player.frozen && !player.tumbling && vehicle.param.jump != 0)
		{
			player.landing = true;
			player.landingTime = 0;
			vehicle.SetVerticalVelocity(vehicle.param.jump);
			vehicle.SetHorizontalVelocity(vehicle.param.jumpHorizontal);
			Game.player.PlayClipOnce(Player.soundData.gyro_pogo, Player.soundData.gyro_pogoVolume);
			Game.TriggerPlayerJumpAtPogo();
		}

		if ((ground != null && (player.frozen || player.tumbling || vehicle.chassis == null || player.dying)) ||
				(player.win && ground == null))
			vehicle.Crash(collision);

		if (ground != null)
		{
			_onGround = true;
		}
	}

	void FixedUpdate()
	{
		// Combines the collision flag with the wheel collider's isGrounded when its object is
		// active, then clears the flag for the next step.
		player.onGround = _onGround;
		if(vehicle.wheelCol && vehicle.wheelCol.gameObject.active)
			player.onGround |= vehicle.wheelCol.wheel.isGrounded;

		_onGround = false;


		// Tilt control is skipped while tumbling, recovering, frozen or dying.
		if (!player.tumbling && !player.tumbleRecovering && !player.frozen && !player.dying)
		{
			var z = transform.rotation.eulerAngles.z;
			var delta = player.param.gyroAngleDelta;
			var touch = player.param.gyroAngleTouch;
			// The target is 345 degrees, plus gyroAngleTouch when the input is untouched or
			// touched.
			var zRot = (player.inputState == Player.InputState.untouched || player.inputState == Player.InputState.touched) 
				? 345f + touch : 345f;

			// eulerAngles.z lies in [0, 360). With zRot 345 and delta 10, z at 10 snaps to 355 and
			// z at 300 snaps to 335.
			if (z > zRot + delta || (z > 0 && z < 165))
			{
				transform.rotation = Quaternion.Euler(0, 0, zRot + delta);
			}
			else if (z < zRot - delta && z>=165)
			{
				transform.rotation = Quaternion.Euler(0, 0, zRot - delta);
			}

			z = transform.rotation.eulerAngles.z;
			var torqueSplash = 0f;

			// This is the signed error outside a one-degree band. With zRot 345, z at 340 gives 4
			// and z at 350 gives -4. The last branch turns z at 0 into -16.
			if (z < zRot - 1 && z > 165)
			{
				torqueSplash = zRot - 1 - z;
			}
			else if (z > zRot + 1)
			{
				torqueSplash = zRot + 1 - z;
			}
			else if (z <= 165)
			{
				torqueSplash = -(360 - zRot + 1) - z;
			}
			
			var downK = player.param.gyroAngleForceDownKoef;
			var upK = player.param.gyroAngleForceUpKoef;
			var smooth = player.param.gyroAngleForceSmoothKoef;

			// The Down gain applies to negative errors and the Up gain to positive or zero ones.
			var k = torqueSplash < 0 ? downK : upK;

			// The torque is proportional to the error. The relative torque opposes the spin: with
			// error 4, k 2 and smooth 0.5, it becomes -4 times the angular velocity.
			constantForce.torque = torqueSplash * Vector3.forward * k;
			constantForce.relativeTorque = -rigid.angularVelocity*Mathf.Abs(torqueSplash)* k* smooth;
		}
	}

	#endregion
}
