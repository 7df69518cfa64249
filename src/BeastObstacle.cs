/*
 * Ground animal obstacle that is knocked flying when the player runs into it. On the first player
 * trigger, Crush switches the body from kinematic to physical and plays the crushed clip. Unless
 * the player is sky-jumping, a roll against the ground destroy chance, or immortality, then
 * decides the outcome. A successful roll raises a destroy event with the hover ram sound, and a
 * failed one raises a ground collision event. Activate restores the idle clip, the kinematic body
 * and the trigger collider for reuse.
 */
using Stone;
using UnityEngine;

public class BeastObstacle : BaseObstacle
{
	/// <summary>
	/// Values are spaced by two: each value is the beast's idle clip id and the next id is its
	/// crushed clip, e.g. morj1 idles on clip 4 and is crushed on clip 5.
	/// </summary>
	public enum BeastType
	{
		penguin1,
		penguin2 = 2,
		morj1 = 4,
		morj2 = 6,
		morj3 = 8
	}

	public BeastObstacle.BeastType beastType;

	private tk2dAnimatedSprite _animatedSprite;

	private Rigidbody _rigidbody;

	public override void Awake()
	{
		base.Awake();
		this._animatedSprite = base.gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		this._rigidbody = base.GetComponent<Rigidbody>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!this._isCollision && other != null && other.tag != null && other.tag == "Player")
		{
			// Crush runs before the outcome is decided, so the body is launched even when the hit
			// counts as a collision.
			this.Crush();
			if (!Game.player.skyjump)
			{
				float chanceOfDestroyObject = Game.player.GetChanceOfDestroyObject(BaseObstacle.Obstacle.Ground);
				if (Game.player.IsDestroyObstacle(chanceOfDestroyObject) || Game.player.immortal)
				{
					Game.TriggerPlayerDestroyGroundObstacle();
					base.PlayHoverSounds();
				}
				else
				{
					Game.TriggerPlayerGroundObstacleCollision(this);
				}
			}
		}
	}

	public override void Crush()
	{
		base.Crush();
		Vector2 velocityMultiplicator = new Vector2(2f, 2f);
		Vector3 angularVelocity = new Vector3(1f, 1f, 2f);
		this._crush(ref velocityMultiplicator, ref angularVelocity);
		Util.SetEmitForEmmiters(this._destroyEffectEmitters, true, false);
	}

	public override void Activate()
	{
		base.Activate();
		if (this._animatedSprite != null)
		{
			this._animatedSprite.clipId = (int)this.beastType;
			this._animatedSprite.Play();
		}
		// A kinematic body with a trigger collider keeps the beast in place until _crush hands it
		// to physics.
		this._rigidbody.isKinematic = true;
		this._collider.isTrigger = true;
	}

	public override void MenuCrush(ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity)
	{
		this._crush(ref velocityMultiplicator, ref angularVelocity);
		// The thrower clip plays on the parent object outside the mute check; the obstacle sound
		// follows the same mute and missing-clip rules as PlayCollisionSound.
		Util.PlayClipOnce(base.transform.parent.gameObject, Player.soundData.gyro_birdthrower, Player.soundData.gyro_birdthrowerVolume);
		if (!GameManager.isMuteSound)
		{
			AudioClip obstacleSound = Player.soundData.GetObstacleSound(this.obstacleType);
			float obstacleSoundVolume = Player.soundData.GetObstacleSoundVolume(this.obstacleType);
			if (obstacleSound)
			{
				Util.PlayClipOnce(base.transform.parent.gameObject, obstacleSound, obstacleSoundVolume);
			}
		}
	}

	/// <summary>
	/// Velocity comes straight from the multiplicator's x and y, so Crush's (2, 2) moves the body
	/// at 2 units per second along +x and +y. Only angularVelocity.z is used: the existing spin is
	/// zeroed and then replaced by an instant spin change about z.
	/// </summary>
	private void _crush(ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity)
	{
		if (this._animatedSprite != null)
		{
			this._animatedSprite.clipId = (int)(this.beastType + 1);
			this._animatedSprite.Play();
		}
		this._rigidbody.isKinematic = false;
		this._rigidbody.velocity = new Vector3(velocityMultiplicator.x, velocityMultiplicator.y, 0f);
		this._rigidbody.angularVelocity = default(Vector3);
		this._rigidbody.AddTorque(0f, 0f, angularVelocity.z, ForceMode.VelocityChange);
	}
}
