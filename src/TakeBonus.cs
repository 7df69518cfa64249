/*
 * Powerup pickup whose effect depends on bonusType. OnObjectTaken always raises the powerup event,
 * but applies the effect only when the player is not frozen, tumbling or sky-jumping.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/TakeObjects/TakeBonus")]
public class TakeBonus : TakeObject
{
	public enum TakeBonusType
	{
		/// <summary>
		/// Numbering starts at 1, so the default field value 0 matches no bonus.
		/// </summary>
		Shield = 1,
		GunBall,
		Invisibility,
		Battery,
		Magnet,
		Turbo
	}

	public TakeBonus.TakeBonusType bonusType;

	public float autopilotTime;

	public Gun gun;

	protected override void OnObjectTaken()
	{
		base.OnObjectTaken();
		Game.TriggerPlayerTakePowerupEvent(this.bonusType);
		if (!Game.player.frozen && !Game.player.tumbling && !Game.player.skyjump)
		{
			if (this.bonusType == TakeBonus.TakeBonusType.Shield)
			{
				Game.player.shield.SetActive(true);
				Game.player.shieldFXVelocity.SetActive(true);
			}
			// The gun is switched on by its object name, independent of bonusType.
			if (this.gun && this.gun.name == "Gun_to_ball")
			{
				this.gun.gameObject.SetActive(true);
				Game.player.GunOn();
			}
			if (this.bonusType == TakeBonus.TakeBonusType.Invisibility)
			{
				Game.player.Flavor();
			}
			if (this.bonusType == TakeBonus.TakeBonusType.Turbo)
			{
				Game.player.Boost();
			}
			// A Battery lights nothing for Tumbleweed and Treasuremap vehicles.
			if (this.bonusType == TakeBonus.TakeBonusType.Battery && (Game.player.vehicleType != Player.VehicleType.Tumbleweed && Game.player.vehicleType != Player.VehicleType.Treasuremap))
			{
				Game.player.vehicle.ActivateLight(0);
			}
			if (this.bonusType == TakeBonus.TakeBonusType.Magnet)
			{
				MonoBehaviour.print(Time.time + "  TakeBonus : Magnet ");
				Game.player.StartMagnetTimer();
			}
		}
	}
}
