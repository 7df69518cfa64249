/*
 * Launches the player once per activation by adding vertical and horizontal velocity on the first
 * player trigger. Tractor and Vac vehicles and a player with bolt set are not launched, and Start
 * and OnEnable reset the flag.
 */
using UnityEngine;

public class Springboard_whale : MonoBehaviour
{
	private bool _isCollision;

	public float verticalVelocity = 10f;

	public float horizontalVelocity = 10f;

	private void Activate()
	{
		this._isCollision = false;
	}

	private void Start()
	{
		this.Activate();
	}

	private void OnEnable()
	{
		this.Activate();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!this._isCollision && other.tag != null && other.tag == "Player" && Game.player.vehicleType != Player.VehicleType.Tractor && Game.player.vehicleType != Player.VehicleType.Vac && !Game.player.bolt)
		{
			this._isCollision = true;
			Game.player.AddVerticalVelocity(this.verticalVelocity, false);
			Game.player.AddHorizontalVelocity(this.horizontalVelocity);
		}
	}
}
