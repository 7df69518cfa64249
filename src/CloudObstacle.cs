/*
 * Storm cloud obstacle that strikes the player with lightning unless the hit is rolled as
 * destroyed. Hits are ignored while the player sky-jumps, is frozen or tumbles. Crush disables the
 * collider so one pass triggers once, and Activate re-enables it and the cloud's emitters.
 */
using Stone;
using UnityEngine;

public class CloudObstacle : BaseObstacle
{
	private void RotateAndCastShaft()
	{
		Game.player.Thunderbolt();
		Game.TriggerPlayerFlyObstacleCollision(this);
		Game.player.PlayClipOnce(Player.soundData.hero_bolt, Player.soundData.hero_boltVolume);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!this._isCollision && other != null && other.tag != null && other.tag == "Player" && !Game.player.skyjump && !Game.player.frozen && !Game.player.tumbling)
		{
			this.Crush();
			float chanceOfDestroyObject = Game.player.GetChanceOfDestroyObject(BaseObstacle.Obstacle.Cloud);
			// A failed roll without immortality means a strike. Otherwise a vehicle with light1
			// absorbs the bolt and any other vehicle just puffs through. The bang effect plays in
			// every case.
			if (!Game.player.IsDestroyObstacle(chanceOfDestroyObject) && !Game.player.immortal)
			{
				this.RotateAndCastShaft();
			}
			else if (Game.player.vehicle.light1)
			{
				Game.player.ThunderAbsorb();
				Game.player.PlayClipOnce(Player.soundData.hero_bolt, Player.soundData.hero_boltVolume);
			}
			else
			{
				Game.player.PlayClipOnce(Player.soundData.cloudPuff, Player.soundData.cloudPuffVolume);
			}
			Game.player.PlayEffect(Player.crushEffectCloudBang, other.gameObject);
		}
	}

	public override void Activate()
	{
		base.Activate();
		this._collider.enabled = true;
		Util.SetEmitForEmmiters(this._particleEmitters, true, false);
	}

	public override void Crush()
	{
		base.Crush();
		this._collider.enabled = false;
	}
}
