/*
 * Static ground obstacle that either breaks apart or blocks the player on the first trigger hit.
 * Crush flags the collision first. Unless the player is sky-jumping, the ground destroy roll or
 * immortality then leads to the destroy event, a ground crash spawn, the hover ram sound and the
 * break effect. Otherwise a ground collision event is raised. Activate rebuilds the intact look
 * for reuse.
 */
using System;
using Stone;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/Obstacle/Ground")]
public class GroundObstacle : BaseObstacle, IColliderRoot
{
	public GameObject obstacleObject;

	private tk2dAnimatedSprite[] _animatedSprites;

	private Animation _obstacleObjectPingAnimation;

	public override void Awake()
	{
		base.Awake();
		// obstacleObject must be assigned, since Awake reads it without a null check.
		this._obstacleObjectPingAnimation = this.obstacleObject.GetComponent<Animation>();
		this._animatedSprites = base.gameObject.GetComponentsInChildren<tk2dAnimatedSprite>();
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!this._isCollision && other != null && other.tag != null && other.tag == "Player")
		{
			this.Crush();
			if (!Game.player.skyjump)
			{
				float chanceOfDestroyObject = Game.player.GetChanceOfDestroyObject(BaseObstacle.Obstacle.Ground);
				if (Game.player.IsDestroyObstacle(chanceOfDestroyObject) || Game.player.immortal)
				{
					Game.TriggerPlayerDestroyGroundObstacle();
					Game.player.SpawnGroundCrash(base.transform.position);
					base.PlayHoverSounds();
					this.PlayDestroyObstacleEffect();
				}
				else
				{
					Game.TriggerPlayerGroundObstacleCollision(this);
				}
			}
		}
	}

	public void PlayDestroyObstacleEffect()
	{
		// Hides the intact model and fires the destroy emitters through Util.CallEmitForEmmiters;
		// Activate shows the model again.
		this.obstacleObject.SetActiveRecursively(false);
		if (this._destroyEffectEmitters != null)
		{
			Util.CallEmitForEmmiters(this._destroyEffectEmitters);
		}
	}

	public override void Activate()
	{
		base.Activate();
		ParticleEmitter[] particleEmitters = this._particleEmitters;
		for (int i = 0; i < particleEmitters.Length; i++)
		{
			ParticleEmitter particleEmitter = particleEmitters[i];
			particleEmitter.ClearParticles();
		}
		tk2dAnimatedSprite[] animatedSprites = this._animatedSprites;
		for (int j = 0; j < animatedSprites.Length; j++)
		{
			tk2dAnimatedSprite tk2dAnimatedSprite = animatedSprites[j];
			tk2dAnimatedSprite.SetFrame(0);
		}
		if (this._obstacleObjectPingAnimation != null)
		{
			// Starts the named clip at a random point between 0 and 3 seconds so neighbouring
			// obstacles do not animate in step; the clip name must exist on this Animation.
			this._obstacleObjectPingAnimation["ob_wrek_anim01"].time = UnityEngine.Random.Range(0f, 3f);
			this._obstacleObjectPingAnimation.Play();
		}
		this.obstacleObject.SetActiveRecursively(true);
	}
}
