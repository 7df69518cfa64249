/*
 * A gear pickup: when taken, it plays the gear sound, shows the gears tutorial message and raises
 * the take-gear event.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/Gears/GearObject")]
public sealed class GearObject : TakeObject {

	#region Private Methoth
	
	protected override void OnObjectTaken() {
		base.OnObjectTaken();
        Game.player.PlayClipOnce(Player.soundData.gear, Player.soundData.gearVolume);
        GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Gears);
        Game.TriggerPlayerTakeGear();
    }
	
    #endregion
}
