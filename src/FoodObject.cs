/*
 * Fruit pickup that can be pulled toward an airplane and that grants energy when taken. Show
 * resolves the FoodType from the settings and clears the attraction roll. UpdateEntity rolls the
 * attraction once per showing. While that roll has succeeded and the player is within fruitRadius,
 * it eases the fruit toward a point beside the player. OnObjectTaken sets the energy count and
 * raises the take event.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/TakeObjects/FoodObject")]
public sealed class FoodObject : TakeObject
{
	private FoodType _foodType;

	public FoodSettings.FoodTypes foodType;

	public FoodSettings foodSettings;

	public string uiFoodObjectSpriteName;

	/// <summary>
	/// Offset from the player that attracted fruit moves toward: 5 units along x and 2 along y.
	/// </summary>
	private Vector3 _targetDelta = new Vector3(5f, 2f, 0f);

	private Vector3 _curVelocity;

	public float takeVelocity = 500f;

	private bool _isCheckForTake;

	private bool _isTake;

	public FoodType FoodType
	{
		get
		{
			return this._foodType;
		}
		set
		{
			this._foodType = value;
		}
	}

	internal override bool UpdateEntity()
	{
		bool result = base.UpdateEntity();
		if (Game.player.vehicleType == Player.VehicleType.Airplane)
		{
			if (!this._isCheckForTake)
			{
				this._isCheckForTake = true;
				// Rolled once per showing; with fruitChance 0.3, roughly three fruits in ten are
				// pulled in.
				this._isTake = (Game.player.vehicle.param.fruitChance >= UnityEngine.Random.Range(0f, 1f));
			}
			if (this._isCheckForTake && this._isTake && Vector3.SqrMagnitude(base.transform.position - Game.player.transform.position) < Game.player.vehicle.param.fruitRadius * Game.player.vehicle.param.fruitRadius)
			{
				// A smooth time of 0.01 makes the move close to a snap, capped at takeVelocity
				// units per second; _curVelocity carries the damping state between frames, and
				// Show resets it.
				base.transform.position = Vector3.SmoothDamp(base.transform.position, Game.player.transform.position + this._targetDelta, ref this._curVelocity, 0.01f, this.takeVelocity, Time.deltaTime);
			}
		}
		return result;
	}

	public override void Show()
	{
		this._foodType = FoodSettings.GetFoodType(this.foodType);
		base.Show();
		this._isCheckForTake = false;
		this._isTake = false;
		this._curVelocity = new Vector3(0f, 0f, 0f);
	}

	protected override void OnObjectTaken()
	{
		base.OnObjectTaken();
		if (this.foodSettings)
		{
			// Without FoodSettings the count keeps its existing value.
			this.count = this.foodSettings.GetFoodEnergy(this.foodType);
		}
		// Only the six ice variants raise the frozen-player event, and only while the player is
		// frozen.
		if (this.foodType == FoodSettings.FoodTypes.Apple_ice || this.foodType == FoodSettings.FoodTypes.Banana_ice || this.foodType == FoodSettings.FoodTypes.Blackberry_ice || this.foodType == FoodSettings.FoodTypes.Cherry_ice || this.foodType == FoodSettings.FoodTypes.Orange_ice || this.foodType == FoodSettings.FoodTypes.Watermelon_ice)
		{
			if (Game.player.frozen)
			{
				Game.TriggerPlayerIsFrosenAndTakeFrosenFruit();
			}
		}
		Game.player.PlayClipOnce(Player.soundData.hero_food, Player.soundData.hero_foodVolume);
		Game.TriggerPlayerTakeFood(this.count, this.foodType);
		GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Fruit);
	}
}
