/*
 * Runs the rider's crash and game-over sequence. Init sets up the position, rigid body, collider,
 * joint, force and three death clips, then pushes the rider downward. Ground contacts, or any
 * contact once player.win is set, go through OnCollision, which counts the hits. Early hits only
 * jolt the rider, while the final hit freezes all motion, plays a death clip and marks the player
 * died. Update's timers and the clip's completion callback each end the game, and the over flag
 * limits this to a single player.GameOver call.
 */
using UnityEngine;

public class Doc : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.06960362f;
	[SerializeField] float _y = 0.5608675f;
	[SerializeField] float _z;
	[SerializeField] float _mass = 3f;
	[SerializeField] float _animSpeed = 1f;
	[SerializeField] float _angleForce = -10f;
	[SerializeField] float _liftForce;
	[SerializeField] float _runForce;

	/// <summary>
	/// The getter reads relativeForce.y, which is local to the body. The setter replaces
	/// relativeForce with only a y component.
	/// </summary>
	public override float liftForce
	{
		get
		{
			if (constantForce)
			{
				_liftForce = constantForce.relativeForce.y;
			}
			return _liftForce;
		}
		set
		{
			if (constantForce)
			{
				constantForce.relativeForce = new Vector3(0, value, 0);
			}
			_liftForce = value;
		}
	}

	/// <summary>
	/// The setter replaces the whole world force with (value, 0, 0), so it clears the downward push
	/// added in Init and OnCollision.
	/// </summary>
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
				constantForce.force = new Vector3(value, 0, 0);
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

	/// <summary>
	/// Counts crash hits that happen while the player is not yet dead.
	/// </summary>
	public int _boomCount;
	float diedTime;
	float overTime;
	bool over;
	
	public override void Init()
	{
		over = false;
		// overTime starts Update's five-second limit.
		overTime = Time.time;
		SetPos(_x, _y, _z, 0f);
		SetRigid(_mass);
		SetCollider(new Vector3(), 2f, "Wheel");
		SetJoint();
		SetForce(new Vector3(), new Vector3());
		SetAnim(
			"Sprite Collections/Player/DocAnim", _size, _animSpeed,
			"Death1", "Death2", "KrugDeath");

		clip = 1;
		animSpeed = 10f;
		clip = 0;

		if (player.rigidbody)
			rigidbody.useGravity = true;

		// Adds 100 units of downward force on top of whatever SetForce left. Each early crash in
		// OnCollision adds another 100.
		constantForce.force += 100 * Vector3.down;
		player.tumbleRecovering = false;
	}

	#region Collision

	void OnCollisionEnter(Collision collision)
	{
		OnCollision(collision);
	}

	void OnCollisionStay(Collision collision)
	{
		OnCollision(collision);
	}

	void Update()
	{
		// Once the player has died, the game ends one second after diedTime. Separately, five
		// seconds after Init, it ends even without a death.
		if (!over && player.died && Time.time - diedTime > 1f)
		{
			over = true;
			player.GameOver();
		}

		if (!over && Time.time - overTime > 5f)
		{
			over = true;
			player.GameOver();
		}
	}

	void OnCollision(Collision collision)
	{
		var ground = collision.gameObject.GetComponent<Ground>();
		if (ground != null || player.win)
		{
			if (!player.died)
			{
				_boomCount++;
				// Normally the third hit, with the count at 3, is fatal. Once player.win is set,
				// the second hit is fatal.
				if (_boomCount > 2 || (player.win && _boomCount > 1))
				{
					// Clip indices follow the SetAnim order in Init: 1 is Death2 and 2 is
					// KrugDeath.
					if (player.win || player.stageType != StageType.Water)
					{
						clip = 1;
					}
					else
						clip = 2; // Water sinking
					// Clears forces and velocities and freezes both this body and the player's
					// rigid body, so the death pose stays where it landed.
					constantForce.force = Vector3.zero;
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
					player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
					player.RefreshAltitude();
					animSpeed = 24f;
					// diedTime feeds Update's one-second timeout.
					diedTime = Time.time;
					// The completion callback can end the game before that timeout does. Whichever
					// fires first sets over.
					anim.animationCompleteDelegate = CompleteDelegate;
					anim.Play();
					player.dying = false;
					player.died = true;
					if (player.win)
					{
						player.transform.position += new Vector3(1.5f, -1.5f);
						transform.rotation = Quaternion.Euler(0, 0, 0);
					}
					else
					{
						// Aligns the rider with player.normal. Off water, the player is also moved
						// 0.1 units against the normal.
						transform.up = player.normal;
						if (player.stageType != StageType.Water)
						{
							player.transform.position -= player.normal.normalized * 0.1f;
						}
					}
				}
				else
				{
					// The integer Random.Range excludes its upper bound, so the frame is one of 0
					// to 6.
					anim.SetFrame(Random.Range(0, 7));
					constantForce.force += 100 * Vector3.down;
					// Crashes the vehicle unless the player has won; after a win only the crash
					// sound plays.
					if (!player.win)
						vehicle.Crash(collision);
					else
						Game.player.PlayClipOnce(Player.soundData.hero_crash, Player.soundData.hero_crashVolume);
				}
			}
		}
	}

	#endregion

	void CompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if (!over)
		{
			over = true;
			player.GameOver();
		}
	}

	void FixedUpdate()
	{
		// Runs only after a non-winning death on a Water stage, and overrides physics every step.
		if (player.died && player.stageType == StageType.Water && !player.win)
		{
			var p = transform.position;
			// With groundY at 0, y swings between 1.5 and 3.5 while the tilt stays within plus or
			// minus 10 degrees.
			p.y = player.groundY + 2.5f + Mathf.Sin(Time.time); //float on the water
			transform.position = p;
			transform.rotation = Quaternion.Euler(0, 0,
				10f*Mathf.Cos(Time.time));
		}
	}
}
