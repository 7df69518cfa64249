/*
 * Bird obstacle that settles the outcome of a hit before contact. While the player approaches from
 * the left, FixedUpdate rolls the fly destroy chance once and separately signals a fly-over once.
 * The trigger then calls Crush, which reads that roll to raise either a destroy event with its
 * effect or a collision event. In both cases the bird is launched, with its DynamicEntity speed
 * turned into rigidbody velocity. Activate and Deactivate reset flags, particles, sprite clip,
 * physics state and rotation for reuse.
 */
using Stone;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/Obstacle/Fly")]
public sealed class FlyObstacle : BaseObstacle
{
	/// <summary>
	/// Each value is the bird's flying clip id and the next id is its crushed clip, e.g. owl flies
	/// on clip 4 and falls on clip 5.
	/// </summary>
	public enum BirdType
	{
		parrot,
		eagle = 2,
		owl = 4,
		seagull = 6,
		vulture = 8
	}

	public FlyObstacle.BirdType birdType;

	public bool isSingleBird;

	private bool _isDestroy;

	private bool _isSwingStick;

	private bool _isOverFly;

	private DynamicEntity _dynamicEntity;

	private tk2dAnimatedSprite _animatedSprite;

	private Rigidbody _rigidbody;

	/// <summary>
	/// Distance at which the destroy outcome is rolled; it is compared squared, so the default 10
	/// means a squared distance under 100.
	/// </summary>
	public float brokenDelta = 10f;

	public override void Awake()
	{
		base.Awake();
		this._animatedSprite = base.gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		this._rigidbody = base.GetComponent<Rigidbody>();
		this._dynamicEntity = base.GetComponent<DynamicEntity>();
	}

	private void FixedUpdate()
	{
		if (!Game.instance)
		{
			return;
		}
		// The roll happens before contact, so TriggerPlayerSwingStick can fire ahead of the
		// impact; a failed roll is stored so that Crush raises the collision event instead.
		if (!this._isSwingStick && Game.player.transform.position.x < base.transform.position.x && Vector3.SqrMagnitude(Game.player.transform.position - base.transform.position) < this.brokenDelta * this.brokenDelta)
		{
			this._isSwingStick = true;
			float chanceOfDestroyObject = Game.player.GetChanceOfDestroyObject(BaseObstacle.Obstacle.Fly);
			if (Game.player.IsDestroyObstacle(chanceOfDestroyObject) || Game.player.immortal)
			{
				this._isDestroy = true;
				Game.TriggerPlayerSwingStick();
			}
			else
			{
				this._isDestroy = false;
			}
		}
		// The fly-over fires once when the player is left of the bird, no more than 10 units below
		// it and within 50 units; e.g. a player 8 units below and 30 units away qualifies.
		if (!this._isOverFly && Game.player.transform.position.x < base.transform.position.x && Game.player.transform.position.y - base.transform.position.y > -10f && Vector3.Distance(Game.player.transform.position, base.transform.position) < 50f)
		{
			this._isOverFly = true;
			Game.player.vehicle.FlyOver();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!this._isCollision && other != null && other.tag != null && other.tag == "Player")
		{
			this.Crush();
		}
	}

	public override void Crush()
	{
		base.Crush();
		// A sky-jumping player raises no event, but the bird is still launched below.
		if (!Game.player.skyjump)
		{
			if (this._isDestroy)
			{
				Game.TriggerPlayerDestroyFlyObstacle();
				Game.player.PlayEffect(Player.crushEffectInAirWithoutLoseVehicle, base.gameObject);
				// The thrower clip plays only for a Gyro whose Thrower upgrade level is above
				// zero.
				if (Game.player.vehicleType == Player.VehicleType.Gyro && Game.player.vehicle.upgrade[(int)Gyro.Upgrade.Thrower] > 0)
				{
					Game.player.PlayClipOnce(Player.soundData.gyro_birdthrower, Player.soundData.gyro_birdthrowerVolume);
				}
			}
			else
			{
				Game.TriggerPlayerFlyObstacleCollision(this);
			}
		}
		Vector2 velocityMultiplicator = new Vector2(2f, 2f);
		Vector3 angularVelocity = new Vector3(1f, 1f, 1f);
		this._crush(ref velocityMultiplicator, ref angularVelocity);
		Util.SetEmitForEmmiters(this._destroyEffectEmitters, true, false);
	}

	public override void MenuCrush(ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity)
	{
		this._crush(ref velocityMultiplicator, ref angularVelocity);
		if (!GameManager.isMuteSound)
		{
			Util.PlayClipOnce(base.transform.parent.gameObject, Player.soundData.gyro_birdthrower, Player.soundData.gyro_birdthrowerVolume);
			AudioClip obstacleSound = Player.soundData.GetObstacleSound(this.obstacleType);
			float obstacleSoundVolume = Player.soundData.GetObstacleSoundVolume(this.obstacleType);
			if (obstacleSound)
			{
				Util.PlayClipOnce(base.transform.parent.gameObject, obstacleSound, obstacleSoundVolume);
			}
		}
	}

	/// <summary>
	/// The DynamicEntity speed is read before it is cleared: with speed 3 and multiplicator (2, 2),
	/// the body gets (6, -6, 0), so the bird drops while moving. Only angularVelocity.z is applied,
	/// as an instant spin change after the old spin is zeroed.
	/// </summary>
	private void _crush(ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity)
	{
		if (this._animatedSprite != null)
		{
			this._animatedSprite.clipId = (int)(this.birdType + 1);
			this._animatedSprite.Play();
		}
		this._rigidbody.isKinematic = false;
		this._dynamicEntity.isPhysical = true;
		this._rigidbody.velocity = new Vector3(this._dynamicEntity.velocity * velocityMultiplicator.x, -this._dynamicEntity.velocity * velocityMultiplicator.y, 0f);
		this._rigidbody.angularVelocity = default(Vector3);
		this._rigidbody.AddTorque(0f, 0f, angularVelocity.z, ForceMode.VelocityChange);
		this._dynamicEntity.velocity = 0f;
	}

	public override void Activate()
	{
		base.Activate();
		// Returns the body to kinematic with a trigger collider, undoing _crush, and clears both
		// one-shot flags so the next approach is checked again.
		this._rigidbody.isKinematic = true;
		this._collider.isTrigger = true;
		this._isSwingStick = false;
		this._isOverFly = false;
		ParticleEmitter[] particleEmitters = this._particleEmitters;
		for (int i = 0; i < particleEmitters.Length; i++)
		{
			ParticleEmitter particleEmitter = particleEmitters[i];
			particleEmitter.ClearParticles();
		}
		if (this._animatedSprite != null)
		{
			this._animatedSprite.clipId = (int)this.birdType;
			this._animatedSprite.Play();
		}
		Util.SetEmitForEmmiters(this._destroyEffectEmitters, false, false);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		// Clears the spin added by _crush so a reused bird starts upright.
		base.transform.rotation = Quaternion.identity;
		Util.SetEmitForEmmiters(this._destroyEffectEmitters, false, false);
	}
}
