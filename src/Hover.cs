/*
 * Builds and flies a hover vehicle. Set picks the part list, reads the upgrade levels and attaches
 * the parts. The touch callbacks then turn press, hold, release and free flight into lift and
 * vertical velocity changes, and FixedUpdate sets the forward drive from altitude. Set must run
 * before the callbacks, which rely on the motor, body, head and param it prepares. jumpCount
 * carries state from one Touch call to the next.
 */
using UnityEngine;

public class Hover : Vehicle {
	
	/// <summary>
	/// Counts jumps started since the player last touched ground. Touch allows two, then ignores
	/// presses until onGround resets the count.
	/// </summary>
	public int jumpCount;
		
public int[] maxLevel = new int[(int)Upgrade.count] {3,3,3};
	
	
	public enum Upgrade {
		
		Turbine,
		Wing,
		Ram,
		
		count
	}
	
	/// <summary>
	/// Fills upgrade and shopUpgrade only while either is null, so later calls keep the first
	/// result. Kid mode takes maxLevel, shop data takes the bought levels, and an empty shop slot
	/// counts as 0. With neither, both stay all zero, which Set turns into Turbine 1 with no wing
	/// or ram.
	/// </summary>
	void GetGadgetry() {
		
		if (upgrade==null || shopUpgrade==null) {
			
			upgrade = new int[(int)Upgrade.count];
			shopUpgrade = new int[(int)Upgrade.count];
			
			if (GameManager.isActiveKidMode) {
				
				for (int i=0; i<(int)Upgrade.count; i++) {
					upgrade[i] = maxLevel[i];
					shopUpgrade[i] = maxLevel[i];
				}
			}
			else if (Game.gadgetryStorage!=null && player.loadFromShop) {
				
				VehicleShop.Part[] parts = Game.gadgetryStorage.hover.GetBuyParts();
				for (int i=0; i<(int)Upgrade.count; i++) {
					// Shop slot i is assumed to line up with partType.Hover_turbine + i, so the
					// partType order must match Upgrade order.
					switch (i+(int)VehicleShop.Part.partType.Hover_turbine) {
						case (int)VehicleShop.Part.partType.Hover_turbine :	upgrade[(int)Upgrade.Turbine] = (parts[i] == null ? 0 : parts[i].level);	break;
						case (int)VehicleShop.Part.partType.Hover_wing :	upgrade[(int)Upgrade.Wing] = (parts[i] == null ? 0 : parts[i].level);	break;
						case (int)VehicleShop.Part.partType.Hover_ram :	upgrade[(int)Upgrade.Ram] = (parts[i] == null ? 0 : parts[i].level);	break;
					}
				}
				for (int i=0; i<(int)Upgrade.count; i++) {
					shopUpgrade[i] = upgrade[i];
				}
			}
		}
	}
	
	public override void Set () {
		// The part name list is stored on player, so only the first Set for that player builds it
		// and calls ListDocParts. Later hover setups reuse the stored list.
		if (allParts == null) {
			if (player.hoverAllParts == null) {
				player.hoverAllParts = new System.Collections.Generic.List<string>();
				allParts = player.hoverAllParts;
				allParts.Add(typeof(HoverRest).ToString());
				allParts.Add(typeof(Ram1).ToString());
				allParts.Add(typeof(Ram2).ToString());
				allParts.Add(typeof(Ram3).ToString());
				allParts.Add(typeof(Turbine1).ToString());
				allParts.Add(typeof(Turbine2).ToString());
				allParts.Add(typeof(Turbine3).ToString());
				allParts.Add(typeof(Turbine4).ToString());
				allParts.Add(typeof(TurbineTrace).ToString());
				allParts.Add(typeof(Wing1).ToString());
				allParts.Add(typeof(Wing2).ToString());
				allParts.Add(typeof(WingJet).ToString());
				allParts.Add(typeof(WingTrace).ToString());
				ListDocParts();
			} else {
				allParts = player.hoverAllParts;
			}
		}
		
		// LoadParam runs before base.Set and GetGadgetry after it. The switches below index
		// upgrade, so GetGadgetry must come before them.
		LoadParam();
		
		base.Set();
		
		GetGadgetry();
		
		if (player.showAllParts) {
			AddPart<HoverRest> (ref hoverRest, "Hover Rest", this);
			vehi = hoverRest;
			motor = vehi;
			AddPart<Ram1> (ref ram1, "Ram 1", vehi);
			AddPart<Ram2> (ref ram2, "Ram 2", vehi);
			AddPart<Ram3> (ref ram3, "Ram 3", vehi);
			AddPart<Turbine1> (ref turbine1, "Turbine 1", vehi);
			rotor = turbine1;
			AddPart<Turbine2> (ref turbine2, "Turbine 2", vehi);
			AddPart<Turbine3> (ref turbine3, "Turbine 3", vehi);
			AddPart<Turbine4> (ref turbine4, "Turbine 4", vehi);
			AddPart<TurbineTrace> (ref turbineTrace, "Turbine Trace", turbine4);
			AddPart<Wing1> (ref wing1, "Wing 1", vehi);
			AddPart<Wing2> (ref wing2, "Wing 2", vehi);
			AddPart<WingJet> (ref wingJet, "Wing Jet", vehi);
			AddPart<WingTrace> (ref wingTrace, "Wing Trace", wingJet);
			AddDoc(vehi);
		} else {
			
			AddPart<HoverRest> (ref hoverRest, "Hover Rest", this);
			vehi = hoverRest;
			motor = vehi;

			// Exactly one turbine is attached per level from 0 to 3, and level 3 also hangs its
			// trace on Turbine 4. A level outside 0 to 3 attaches no turbine and leaves rotor
			// unchanged.
			switch (upgrade[(int)Upgrade.Turbine]) {
			case 0:	
				AddPart<Turbine1> (ref turbine1, "Turbine 1", vehi);
				rotor = turbine1;
				break;
			case 1:	
				AddPart<Turbine2> (ref turbine2, "Turbine 2", vehi);
				rotor = turbine2;
				break;
			case 2:	
				AddPart<Turbine3> (ref turbine3, "Turbine 3", vehi);
				rotor = turbine3;
				break;
			case 3:	
				AddPart<Turbine4> (ref turbine4, "Turbine 4", vehi);
				rotor = turbine4;
				AddPart<TurbineTrace> (ref turbineTrace, "Turbine Trace", turbine4);
				break;
			}
			// Wings stack by falling through the cases. Level 3 attaches the jet, its trace, Wing
			// 2 and Wing 1, level 1 attaches only Wing 1, and level 0 attaches none.
			switch (upgrade[(int)Upgrade.Wing]) {
			case 3:	
				AddPart<WingJet> (ref wingJet, "Wing Jet", vehi);
				AddPart<WingTrace> (ref wingTrace, "Wing Trace", wingJet);
				goto case 2;
			case 2:	
				AddPart<Wing2> (ref wing2, "Wing 2", vehi);
				goto case 1;
			case 1:	
				AddPart<Wing1> (ref wing1, "Wing 1", vehi);
				break;
			}
			// Ram levels replace each other rather than stacking: levels 1 to 3 attach one ram
			// part each, and level 0 attaches none.
			switch (upgrade[(int)Upgrade.Ram]) {
			case 1:	
				AddPart<Ram1> (ref ram1, "Ram 1", vehi);
				break;
			case 2:	
				AddPart<Ram2> (ref ram2, "Ram 2", vehi);
				break;
			case 3:	
				AddPart<Ram3> (ref ram3, "Ram 3", vehi);
				break;
			}
			
			AddDoc(vehi);
		}
		
		
		
		main = body;
		
		motor.liftForce = param.forceOnIdle;
		motor.animSpeed =  10;
				
		chassis = null;
		
		player.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;
		 
		player.dying = false;
		if(Player.soundData.hovercraft != null)
		{
			player.PlayCurrentVehicleEmbient();}
	}
	
	public override void Touch (float prevTouchDelta) {
		
		if (player.onGround) {
			jumpCount = 0;
		}
		
		// Example: on the ground the first press makes jumpCount 1, a press in the air makes it 2,
		// and a third press in the air does nothing.
		if (jumpCount < 2) {
			
			jumpCount++;
			transform.Translate(Vector3.up * 0.2f);
			
			motor.liftForce = param.forceOnJump;
			body.clip = (int)Body.State.jump;
			if (!player.cold && !player.frozen) {
				head.clip = (int)Head.State.evil;
			}
			
			// When falling, a cutOut share of the downward speed is cancelled first. With
			// verticalVelocity -4 and cutOut 0.5 this adds 2, leaving -2 before speedOnTouch is
			// added.
			if (verticalVelocity < 0) {
				AddVerticalVelocity(- verticalVelocity * param.cutOut, false);
			}
			AddVerticalVelocity(param.speedOnTouch, false);
		}
	}
	
	public override void Touched(float prevTouchDelta, float thisTouchLen) {
		
		
		if (thisTouchLen > param.tapTime && thisTouchLen < param.tapTime+0.05f && !player.cold && !player.frozen) {
			head.clip = (int)Head.State.happy;
		}
		
		if (param.exponent==0 && param.exponentDown==0) {
			
			if (verticalVelocity < param.maxUpSpeed) {
				
				if (thisTouchLen <= param.timeUp) {
					AddVerticalVelocity(param.upTapSpeed, false);
				}
				else if (thisTouchLen < param.upSpeed + param.timeUp) {
					// The push shrinks as the hold lengthens. With upSpeed 1, timeUp 0.2 and a 0.5
					// hold it is 0.7, and it reaches zero at a 1.2 hold, after which nothing is
					// added.
					float accel = param.upSpeed+param.timeUp - thisTouchLen;
					AddVerticalVelocity(accel, false);
				}
			}
		}
		else {
			
			if (verticalVelocity < param.maxUpSpeed) {
			
				// The push grows with hold length and is capped at maxTimeAcc. If only
				// exponentDown is set, exponent is 0 and this adds nothing.
				float accel = param.exponent * thisTouchLen;
				
				if (accel > param.maxTimeAcc) {
					accel = param.maxTimeAcc;
				}
				
				AddVerticalVelocity(accel, false);
			}
		}
	}
	
	public override void Untouch (float prevTouchDelta, float thisTouchLen) {
		motor.liftForce = param.forceOnIdle;
		
		body.clip = (int)Body.State.idle;
		if (!player.cold && !player.frozen) {
			head.clip = (int)Head.State.normal;
		}
		
		
		if (verticalVelocity > 0) {
			AddVerticalVelocity(- verticalVelocity * param.cutOutDown, false);
		}
		AddVerticalVelocity(-param.speedOnUntouch, false);
	}
	
	public override void Untouched(float prevTouchDelta, float freeFlyTime) {
		
		if (!onGround && altitude > param.downHeight) {
		
			if (param.exponent==0 && param.exponentDown==0) {
				
				if (verticalVelocity > -param.maxDownSpeed) {
					
					if (prevTouchDelta <= param.timeDown)
					{	AddVerticalVelocity(-param.downTapSpeed, false);	}
					
					else if (prevTouchDelta < param.downSpeed + param.timeDown) {
						
						float accel = - (param.downSpeed + param.timeDown - prevTouchDelta);
						AddVerticalVelocity(accel, false);
					
					}
					else
					{	AddVerticalVelocity(-param.downFreeSpeed, false);	}
				}
			}
			else {
				
				if (verticalVelocity > -param.maxDownSpeed) {
				
					// Uses the shorter of freeFlyTime and prevTouchDelta, so the downward push
					// grows with that time but never exceeds maxDownAcc.
					float accel = - param.exponentDown * (freeFlyTime < prevTouchDelta ? freeFlyTime : prevTouchDelta);
					
					if (accel < -param.maxDownAcc) {
						accel = -param.maxDownAcc;
					}
					
					AddVerticalVelocity(accel, false);
					
				}
				
			}
		}
	}
	
	void FixedUpdate() {
		

		
		if ( boost || slowdown ) {
			motor.runForce = 0;
		}
		else {
			// The factor is zeroVelocityHeight - altitude + 2. With zeroVelocityHeight 5, altitude
			// 3 gives 4 times horizontalAcceleration and altitude 8 gives -1 times horizontalSlow.
			motor.runForce = (param.zeroVelocityHeight - altitude + 2) * (altitude < param.zeroVelocityHeight ? param.horizontalAcceleration : param.horizontalSlow);
			// A braking force while already moving backwards is replaced by a small forward force
			// of 1.
			if (horizontalVelocity < 0 && motor.runForce < 0) {
				motor.runForce = 1;
			}
		}
	}
}
