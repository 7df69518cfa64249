/*
 * Shared base for obstacles the player can hit. Awake caches the collider and the particle
 * emitters of the obstacle and of its optional destroy effect. OnEnable and Start both call
 * Activate, which clears the collision flag, and OnDisable calls Deactivate. Crush sets the flag
 * so later trigger hits are ignored, then plays the obstacle sound. Subclasses extend Activate,
 * Crush and MenuCrush with their own reactions.
 */
using UnityEngine;

public class BaseObstacle : MonoBehaviour
{
	/// <summary>
	/// Kind of obstacle passed to the player's destroy-chance lookup.
	/// </summary>
	public enum Obstacle
	{
		Fly,
		Ground,
		Cloud
	}

	public SoundData.ObstaclesType obstacleType;

	/// <summary>
	/// Used by every instance that has no destroy effect, so subclasses can loop over
	/// _destroyEffectEmitters without a null check.
	/// </summary>
	private static readonly ParticleEmitter[] _emptyArray = new ParticleEmitter[0];

	/// <summary>
	/// Set by Crush and cleared by Activate; the subclass trigger handlers skip the player while it
	/// is true.
	/// </summary>
	protected bool _isCollision;

	public GameObject destroyEffect;

	protected Collider _collider;

	protected ParticleEmitter[] _particleEmitters;

	protected ParticleEmitter[] _destroyEffectEmitters;

	public virtual void Awake()
	{
		this._collider = base.gameObject.GetComponent<Collider>();
		this._particleEmitters = base.gameObject.GetComponentsInChildren<ParticleEmitter>();
		this._destroyEffectEmitters = ((!(this.destroyEffect != null)) ? BaseObstacle._emptyArray : this.destroyEffect.GetComponentsInChildren<ParticleEmitter>());
	}

	public void PlayCollisionSound()
	{
		// Nothing plays when sound is muted or when the sound data has no clip for this obstacle
		// type.
		if (!GameManager.isMuteSound)
		{
			AudioClip obstacleSound = Player.soundData.GetObstacleSound(this.obstacleType);
			float obstacleSoundVolume = Player.soundData.GetObstacleSoundVolume(this.obstacleType);
			if (obstacleSound)
			{
				Game.player.PlayClipOnce(obstacleSound, obstacleSoundVolume);
			}
		}
	}

	public void PlayHoverSounds()
	{
		if (Game.player.vehicleType == Player.VehicleType.Hover)
		{
			// The ram level picks the ram sound for levels 1 to 3; any other value plays nothing.
			int ramLevel = Game.player.vehicle.upgrade[(int)Hover.Upgrade.Ram];
			if (ramLevel != 1)
			{
				if (ramLevel != 2)
				{
					if (ramLevel == 3)
					{
						Game.player.PlayClipOnce(Player.soundData.hover_ram3, Player.soundData.hover_ram3Volume);
					}
				}
				else
				{
					Game.player.PlayClipOnce(Player.soundData.hover_ram2, Player.soundData.hover_ram2Volume);
				}
			}
			else
			{
				Game.player.PlayClipOnce(Player.soundData.hover_ram, Player.soundData.hover_ramVolume);
			}
		}
	}

	public virtual void Activate()
	{
		this._isCollision = false;
	}

	public virtual void Deactivate()
	{
	}

	public virtual void Crush()
	{
		this._isCollision = true;
		this.PlayCollisionSound();
	}

	private void OnEnable()
	{
		this.Activate();
	}

	private void Start()
	{
		// On the first enable, Activate runs from OnEnable and then again here.
		this.Activate();
	}

	private void OnDisable()
	{
		this.Deactivate();
	}

	/// <summary>
	/// Empty here; subclasses launch the body with the velocities the caller passes in.
	/// </summary>
	public virtual void MenuCrush(ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity)
	{
	}
}
