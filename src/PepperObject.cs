/*
 * A pepper pickup that, besides the base take handling, raises the player's horizontal speed and
 * picks its own sprite clip by whether the DoublePepper boost was used.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/TakeObjects/PepperObject")]
public sealed class PepperObject : TakeObject {
	
    public float addVelocity;
    public tk2dAnimatedSprite pepperSpriteAnimation;

    #region Private Methoth
    
    protected override void OnObjectTaken() {
		base.OnObjectTaken();
        Game.player.PlayClipOnce(Player.soundData.pepper, Player.soundData.pepperVolume);
        Game.TriggerPlayerTakePepper();
		// The sound and event fire on every take, but the speed change is skipped for a rocket or
		// for a frozen, tumbling or dying player.
		if (Game.player.vehicleType != Player.VehicleType.Rocket && !Game.player.frozen && !Game.player.tumbling && !Game.player.dying) {
			float v;
			// A speed above the vehicle's maximum is treated as the maximum before the bonus is
			// added. Example: with max 20 and bonus 5, speed 25 gives 25 and speed 12 gives 17.
			if (Game.player.horizontalVelocity > Game.player.vehicle.param.maxVelocity) {
				v = Game.player.vehicle.param.maxVelocity + Game.player.pepperAddVelocity;
			} else {
				v = Game.player.horizontalVelocity + Game.player.pepperAddVelocity;
			}
			Game.player.SetHorizontalVelocity(v);
			// Only a result above the maximum plays the boost sound and sets head clip 7.
			if (v > Game.player.vehicle.param.maxVelocity) {
                Game.player.PlayClipOnce(Player.soundData.boost, Player.soundData.boostVolume);
                if (Game.player.vehicle.head && !Game.player.cold && !Game.player.frozen && Game.player.vehicleType != Player.VehicleType.Rocket) {
                    Game.player.vehicle.head.clip = 7;
                }
			}
		}
    }

    #endregion

    internal override void Activate() {
        base.Activate();
        // Clip 4 after a DoublePepper boost, otherwise clip 2. The sprite is reset first so both start on
        // frame 0.
        if (Game.player.usedBoost[(int)BoostItem.BoostType.DoublePepper]) {
            if (pepperSpriteAnimation != null) {
                pepperSpriteAnimation.StopAndResetFrame();
                pepperSpriteAnimation.clipId = 4;
                pepperSpriteAnimation.spriteId = 0;
                pepperSpriteAnimation.Play();
            }
        } else {
            if (pepperSpriteAnimation != null) {
                pepperSpriteAnimation.StopAndResetFrame();
                pepperSpriteAnimation.clipId = 2;
                pepperSpriteAnimation.spriteId = 0;
                pepperSpriteAnimation.Play();
            }
        }
    }
}
