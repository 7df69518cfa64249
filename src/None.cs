/*
 * Sets up an empty vehicle whose only part, Doc, serves as vehi, motor and main, marks the player
 * dying, and ignores all touch input. Unlike the other vehicles, it clears or recreates its part
 * list on every Set instead of storing it on player.
 */
using UnityEngine;

public class None : Vehicle {
	
	private int touchCount;
		
	
	public override void Set () {
		
		if (allParts == null) {
			allParts = new System.Collections.Generic.List<string>();
		} else {
			allParts.Clear();
		}
		allParts.Add( typeof(Doc).ToString() );
		
		ListDocParts();
		
		LoadParam();

		base.Set();

		AddPart<Doc> (ref doc, "Doc", this);
		vehi = doc;
		motor = doc;
		main = doc;
		
		motor.liftForce = 0;
		
		// Removes only the Z rotation freeze and leaves other constraints as they were.
		player.rigidbody.constraints &= ~RigidbodyConstraints.FreezeRotationZ;

		player.dying = true;
		player.StopVehicleEmbient();
	}
	
	public override void Touch (float prevTouchDelta) {
	
	}
	
	public override void Touched(float prevTouchDelta, float thisTouchLen) {
	
	}
	
	public override void Untouch (float prevTouchDelta, float thisTouchLen) {
	
	}
	
	public override void Untouched(float prevTouchDelta, float freeFlyTime) {
	
	}
}
