/*
 * Counts consecutive pickups, capped at three, and mirrors them on the fruits slots. Taken
 * increases the count and replays the take animation on the first count slots. Failure hides those
 * slots and zeroes the count. Received plays a sound chosen by the count, reports the food type
 * and count to Game, then starts each slot's bonus lighting. The static event subscriptions made
 * in Start are removed in OnDestroy.
 */
using UnityEngine;

public class FruitBonusTip : MonoBehaviour {	
	public FruitBonusElement[] fruits;
	
	private int _currentFuitCount;
	private FoodSettings.FoodTypes _currentFoodType;
	
	public void SetEnableObject(bool isEnable) {
		_currentFuitCount = 0;
		gameObject.active = isEnable;
		foreach (FruitBonusElement element in fruits) {
			element.SetEnableObject(isEnable);
		}
	}
	
	void Start () {
		_currentFuitCount = 0;
		
		SubscrideToEvents();
	}
	
	void OnDestroy() {
		SameFoodObjectTakeSequence.Taken -= this.Taken;
		SameFoodObjectTakeSequence.Failure -= this.Failure;
		BonusEffect.Received -= this.Received;
	}
	
	private void SubscrideToEvents() {
		// Static events are subscribed here and unsubscribed in OnDestroy, so handlers stay
		// registered for the life of this object.
		SameFoodObjectTakeSequence.Taken += this.Taken;
		SameFoodObjectTakeSequence.Failure += this.Failure;
		BonusEffect.Received += this.Received;		
	}
	
	void Taken(FoodObject foodObject, int index) {	
		_currentFoodType = foodObject.foodType;
		_currentFuitCount++; 			
		
		// The cap of 3 means fruits needs at least three elements for the loops below.
		if (_currentFuitCount > 3) {
			_currentFuitCount = 3;
		}
		
		// The planes are switched on as a group; only the first plane is checked to decide whether
		// any need enabling.
		if (!fruits[0].plane.gameObject.active) {
			for (int i = 0; i < fruits.Length; i++) {
				FruitBonusElement fruit = fruits[i];
				if (!fruit.plane.gameObject.active) {
					fruit.plane.gameObject.active = true;
				}
			}		
		}
		
		// Every pickup replays the animation on all counted slots, and each shows the latest food
		// sprite. For example, a count of 2 animates slots 0 and 1.
		for (int i = 0; i < _currentFuitCount; i++) {
			fruits[i].PlayTakeFruitAnimation(foodObject);			
		}
	}
	
	void Hide() {
		for (int i = 0; i < _currentFuitCount; i++) {
			fruits[i].HideFruit();
		}
		
		
		_currentFuitCount = 0;
	}
	
	void Failure(FoodObject foodObject, int index) {
		Hide();
	}
	
	void Received(BonusEffect bonusEffect, int index) {
		// A count of 2 picks the two-fruit sound; any other count, including 0, 1 or 3, picks the
		// three-fruit sound.
		if (_currentFuitCount == 2)
			Game.player.PlayClipOnce(Player.soundData.fruit2Bonus, Player.soundData.fruit2BonusVolume);
		else 
			Game.player.PlayClipOnce(Player.soundData.fruit3Bonus, Player.soundData.fruit3BonusVolume);
		
		Game.TriggerPlayerGetFruitBonus(_currentFoodType, _currentFuitCount);
		
		for (int i = 0; i < _currentFuitCount; i++)
			fruits[i].PlayBonusAnimation(i);
	}
	
	public void Reset() {
		Hide();
		
		// Reset also turns off every plane, which Hide leaves on.
		for (int i = 0; i < fruits.Length; i++) {
			FruitBonusElement element = fruits[i];
			if (element.plane.gameObject.active) {
				element.plane.gameObject.active = false;
			}
		}
	}
}
