/*
 * Builds and flies the ornithopter. Set reads two upgrade levels, wing and fairing, and attaches
 * the matching body, wing and fairing parts. The touch callbacks then change lift, wing flapping
 * speed and vertical velocity, and FixedUpdate sets the forward drive from altitude. FlapStart and
 * FlapEnd switch the attached wing parts between a fast and a slow animation speed. SwitchUpgrade
 * cycles the levels from the keyboard. Set must run first, since the other methods rely on the
 * parts and params it prepares.
 */
using UnityEngine;
using System.Collections.Generic;

public class Orni : Vehicle {
	
	/// <summary>
	/// Wing goes up to 6 and fairing up to 3. Kid mode starts at these levels, and SwitchUpgrade
	/// wraps to 0 once a level passes them.
	/// </summary>
	public int[] maxLevel = new int[((int)Upgrade.count)] { 6,3 };
	
	public enum Upgrade : int {
		Wing,
		Fair,
		
		count
	}
	
	/// <summary>
	/// Only parts that Set attached are non-null, so the null checks let one method serve every
	/// wing layout. Each attached wing or solar part gets speed 30 and its animation is played.
	/// </summary>
	private void FlapStart() {
		
		if (ornWingF != null) {
			ornWingF.animSpeed = 30;
			ornWingF.anim.Play();
		}
		if (ornWingB != null) {
			ornWingB.animSpeed = 30;
			ornWingB.anim.Play();
		}
		if (ornWing1F != null) {
			ornWing1F.animSpeed = 30;
			ornWing1F.anim.Play();
		}
		if (ornWing1B != null) {
			ornWing1B.animSpeed = 30;
			ornWing1B.anim.Play();
		}
		if (ornWing2F != null) {
			ornWing2F.animSpeed = 30;
			ornWing2F.anim.Play();
		}
		if (ornWing2B != null) {
			ornWing2B.animSpeed = 30;
			ornWing2B.anim.Play();
		}
		if (ornWing3F != null) {
			ornWing3F.animSpeed = 30;
			ornWing3F.anim.Play();
		}
		if (ornWing3B != null) {
			ornWing3B.animSpeed = 30;
			ornWing3B.anim.Play();
		}
		if (ornSolar1F != null) {
			ornSolar1F.animSpeed = 30;
			ornSolar1F.anim.Play();
		}
		if (ornSolar1B != null) {
			ornSolar1B.animSpeed = 30;
			ornSolar1B.anim.Play();
		}
		if (ornSolar2F != null) {
			ornSolar2F.animSpeed = 30;
			ornSolar2F.anim.Play();
		}
		if (ornSolar2B != null) {
			ornSolar2B.animSpeed = 30;
			ornSolar2B.anim.Play();
		}
		
	}
	
	/// <summary>
	/// Slows the same parts to 12. It does not call Stop, so a playing animation continues at the
	/// lower speed.
	/// </summary>
	private void FlapEnd() {
		
		if (ornWingF != null) {
			ornWingF.animSpeed = 12;
		}
		if (ornWingB != null) {
			ornWingB.animSpeed = 12;
		}
		if (ornWing1F != null) {
			ornWing1F.animSpeed = 12;
		}
		if (ornWing1B != null) {
			ornWing1B.animSpeed = 12;
		}
		if (ornWing2F != null) {
			ornWing2F.animSpeed = 12;
		}
		if (ornWing2B != null) {
			ornWing2B.animSpeed = 12;
		}
		if (ornWing3F != null) {
			ornWing3F.animSpeed = 12;
		}
		if (ornWing3B != null) {
			ornWing3B.animSpeed = 12;
		}
		if (ornSolar1F != null) {
			ornSolar1F.animSpeed = 12;
		}
		if (ornSolar1B != null) {
			ornSolar1B.animSpeed = 12;
		}
		if (ornSolar2F != null) {
			ornSolar2F.animSpeed = 12;
		}
		if (ornSolar2B != null) {
			ornSolar2B.animSpeed = 12;
		}
		
	}
	
	/// <summary>
	/// Uses the same once-only fill as the hover. Kid mode takes maxLevel, shop data takes the
	/// bought levels with empty slots as 0, and otherwise both arrays stay zero.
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
				
				VehicleShop.Part[] parts = Game.gadgetryStorage.orni.GetBuyParts();
				for (int i=0; i<(int)Upgrade.count; i++) {
					// Shop slot i is assumed to line up with partType.Orn_wing + i.
					switch (i+(int)VehicleShop.Part.partType.Orn_wing) {
						case (int)VehicleShop.Part.partType.Orn_wing :	upgrade[(int)Upgrade.Wing] = (parts[i] == null ? 0 : parts[i].level);	break;
						case (int)VehicleShop.Part.partType.Orn_fairing :	upgrade[(int)Upgrade.Fair] = (parts[i] == null ? 0 : parts[i].level);	break;
					}
				}
				for (int i=0; i<(int)Upgrade.count; i++) {
					shopUpgrade[i] = upgrade[i];
				}
			}
		}
	}
	
	public override void Set () {
		// The part name list is stored on player, so only the first Set builds it and calls
		// ListDocParts.
		if (allParts == null) {
			if (player.orniAllParts == null) {
				player.orniAllParts = new System.Collections.Generic.List<string>();
				allParts = player.orniAllParts;
				allParts.Add(typeof(OrniRest).ToString());
				allParts.Add(typeof(OrniRest2).ToString());
				allParts.Add(typeof(OrnNose).ToString());
				allParts.Add(typeof(OrnWindshield).ToString());
				allParts.Add(typeof(OrnTail1).ToString());
				allParts.Add(typeof(OrnTail2).ToString());
				allParts.Add(typeof(OrnWingF).ToString());
				allParts.Add(typeof(OrnWingB).ToString());
				allParts.Add(typeof(OrnWing1F).ToString());
				allParts.Add(typeof(OrnWing1B).ToString());
				allParts.Add(typeof(OrnWing2F).ToString());
				allParts.Add(typeof(OrnWing2B).ToString());
				allParts.Add(typeof(OrnWing3F).ToString());
				allParts.Add(typeof(OrnWing3B).ToString());
				allParts.Add(typeof(OrnSolar1F).ToString());
				allParts.Add(typeof(OrnSolar1B).ToString());
				allParts.Add(typeof(OrnSolar2F).ToString());
				allParts.Add(typeof(OrnSolar2B).ToString());
				ListDocParts();
			} else {
				allParts = player.orniAllParts;
			}
		}
		
		LoadParam();
		
		base.Set();
		
		GetGadgetry();
		
		// Show-all mode attaches both rest parts to this and every other part to Orni Rest 2.
		if (player.showAllParts) {
			AddPart<OrniRest> (ref orniRest, "Orni Rest", this);
			AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
			vehi = orniRest2;
			AddPart<OrnNose> (ref ornNose, "Orni Nose", vehi);
			AddPart<OrnWindshield> (ref ornWindshield, "Orni Windshield", vehi);
			AddPart<OrnTail1> (ref ornTail1, "Orni Tail 1", vehi);
			AddPart<OrnTail2> (ref ornTail2, "Orni Tail 2", vehi);
			AddPart<OrnWingF> (ref ornWingF, "Wing Front", vehi);
			AddPart<OrnWingB> (ref ornWingB, "Wing Back", vehi);
			AddPart<OrnWing1F> (ref ornWing1F, "Wing 1 Front", vehi);
			AddPart<OrnWing1B> (ref ornWing1B, "Wing 1 Back", vehi);
			AddPart<OrnWing2F> (ref ornWing2F, "Wing 2 Front", vehi);
			AddPart<OrnWing2B> (ref ornWing2B, "Wing 2 Back", vehi);
			AddPart<OrnWing3F> (ref ornWing3F, "Wing 3 Front", vehi);
			AddPart<OrnWing3B> (ref ornWing3B, "Wing 3 Back", vehi);
			AddPart<OrnSolar1F> (ref ornSolar1F, "Solar 1 Front", vehi);
			AddPart<OrnSolar1B> (ref ornSolar1B, "Solar 1 Back", vehi);
			AddPart<OrnSolar2F> (ref ornSolar2F, "Solar 2 Front", vehi);
			AddPart<OrnSolar2B> (ref ornSolar2B, "Solar 2 Back", vehi);
			AddDoc(vehi);
		} else {
			
			// Each wing level attaches its own set instead of stacking. Level 0 gives the base
			// wings, 1 gives Wing 1, 2 and 3 add Wing 2 or Wing 3 to Wing 1, 4 gives Solar 1, 5
			// gives both solars, and 6 gives both solars plus Tail 2. A level outside 0 to 6
			// attaches no rest part, so vehi keeps its previous value.
			switch (upgrade[(int)Upgrade.Wing]) {
			case 0:	
				// At wing levels 0 and 1 the body follows the fairing: Orni Rest 2 only with the
				// tail3 fairing, Orni Rest otherwise. From level 2 up the body is always Orni Rest
				// 2.
				if (upgrade[(int)Upgrade.Fair] != (int)Fair.tail3) {
					AddPart<OrniRest> (ref orniRest, "Orni Rest 1", this);
					vehi = orniRest;
				} else {
					AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
					vehi = orniRest2;
				}
				AddPart<OrnWingF> (ref ornWingF, "Wing Front", vehi);
				AddPart<OrnWingB> (ref ornWingB, "Wing Back", vehi);
				break;
			case 1:	
				if (upgrade[(int)Upgrade.Fair] != (int)Fair.tail3) {
					AddPart<OrniRest> (ref orniRest, "Orni Rest 1", this);
					vehi = orniRest;
				} else {
					AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
					vehi = orniRest2;
				}
				AddPart<OrnWing1F> (ref ornWing1F, "Wing 1 Front", vehi);
				AddPart<OrnWing1B> (ref ornWing1B, "Wing 1 Back", vehi);
				break;
			case 2:	
				AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
				vehi = orniRest2;
				AddPart<OrnWing1F> (ref ornWing1F, "Wing 1 Front", vehi);
				AddPart<OrnWing1B> (ref ornWing1B, "Wing 1 Back", vehi);
				AddPart<OrnWing2F> (ref ornWing2F, "Wing 2 Front", vehi);
				AddPart<OrnWing2B> (ref ornWing2B, "Wing 2 Back", vehi);
				break;
			case 3:	
				AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
				vehi = orniRest2;
				AddPart<OrnWing1F> (ref ornWing1F, "Wing 1 Front", vehi);
				AddPart<OrnWing1B> (ref ornWing1B, "Wing 1 Back", vehi);
				AddPart<OrnWing3F> (ref ornWing3F, "Wing 3 Front", vehi);
				AddPart<OrnWing3B> (ref ornWing3B, "Wing 3 Back", vehi);
				break;
			case 4:	
				AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
				vehi = orniRest2;
				AddPart<OrnSolar1F> (ref ornSolar1F, "Solar 1 Front", vehi);
				AddPart<OrnSolar1B> (ref ornSolar1B, "Solar 1 Back", vehi);
				break;
			case 5:	
				AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
				vehi = orniRest2;
				AddPart<OrnSolar1F> (ref ornSolar1F, "Solar 1 Front", vehi);
				AddPart<OrnSolar1B> (ref ornSolar1B, "Solar 1 Back", vehi);
				AddPart<OrnSolar2F> (ref ornSolar2F, "Solar 2 Front", vehi);
				AddPart<OrnSolar2B> (ref ornSolar2B, "Solar 2 Back", vehi);
				break;
			case 6:	
				AddPart<OrniRest2> (ref orniRest2, "Orni Rest 2", this);
				vehi = orniRest2;
				AddPart<OrnSolar1F> (ref ornSolar1F, "Solar 1 Front", vehi);
				AddPart<OrnSolar1B> (ref ornSolar1B, "Solar 1 Back", vehi);
				AddPart<OrnSolar2F> (ref ornSolar2F, "Solar 2 Front", vehi);
				AddPart<OrnSolar2B> (ref ornSolar2B, "Solar 2 Back", vehi);
				AddPart<OrnTail2> (ref ornTail2, "Orni Tail 2", vehi);
				break;
			}
			// Fairing parts stack by falling through the cases. tail3 adds Tail 1, the windshield
			// and the nose; wind adds the windshield and the nose; nose adds only the nose; any
			// other value adds none.
			switch (upgrade[(int)Upgrade.Fair]) {
			case (int)Fair.tail3:	
				AddPart<OrnTail1> (ref ornTail1, "Orni Tail 1", vehi);
				goto case (int)Fair.wind;
			case (int)Fair.wind:	
				AddPart<OrnWindshield> (ref ornWindshield, "Orni Windshield",  vehi);
				goto case (int)Fair.nose;
			case (int)Fair.nose:	
				AddPart<OrnNose> (ref ornNose, "Orni Nose", vehi);
				break;
			}
			
			AddDoc(vehi);

		}
		
		// motor is set after both branches, so every layout drives the rest part chosen above.
		motor = vehi;
		
		main = body;
		
		motor.liftForce = 0;
		
		FlapEnd();
		
		player.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;

		player.dying = false;
		
		if (Player.soundData.ornithopter != null) {
			player.PlayCurrentVehicleEmbient();
		}
	}
	
	/// <summary>
	/// There is no jump limit here: every press sets jump lift, starts fast flapping, cancels a
	/// cutOut share of any fall and adds speedOnTouch.
	/// </summary>
	public override void Touch (float prevTouchDelta) {
		
		motor.liftForce = param.forceOnJump;
		
		FlapStart();
		
		body.clip = (int)Body.State.jump;
		if (!player.cold && !player.frozen) {
			head.clip = (int)Head.State.evil;
		}
		
		if (verticalVelocity < 0) {
			AddVerticalVelocity(- verticalVelocity * param.cutOut, false);
		}
		AddVerticalVelocity(param.speedOnTouch, false);
	}
	
	public override void Touched(float prevTouchDelta, float thisTouchLen) {

		
		if (thisTouchLen > param.tapTime && thisTouchLen < param.tapTime+0.05f && !player.cold && !player.frozen) {
			head.clip = (int)Head.State.happy;
		}
		
		// Uses the linear model when both exponents are zero. A hold up to timeUp adds upTapSpeed
		// each call, and after that the push is upSpeed + timeUp - hold, for example 1 + 0.2 - 0.7
		// = 0.5, fading to zero.
		if (param.exponent==0 && param.exponentDown==0) {
			
			if (verticalVelocity < param.maxUpSpeed) {
				
				if (thisTouchLen <= param.timeUp) {
					AddVerticalVelocity(param.upTapSpeed, false);
				}
				else if (thisTouchLen < param.upSpeed + param.timeUp) {
					float accel = param.upSpeed+param.timeUp - thisTouchLen;
					AddVerticalVelocity(accel, false);
				}
			}
		}
		else {
			
			if (verticalVelocity < param.maxUpSpeed) {
			
				// In the proportional model the push grows with hold length up to maxTimeAcc, and
				// it is zero if only exponentDown is set.
				float accel = param.exponent * thisTouchLen;
				
				if (accel > param.maxTimeAcc) {
					accel = param.maxTimeAcc;
				}
				
				AddVerticalVelocity(accel, false);
			}
		}

	}
	
	public override void Untouch (float prevTouchDelta, float thisTouchLen) {

		// Release returns to idle lift and slow flapping, trims a cutOutDown share of any climb,
		// and then pushes down by speedOnUntouch.
		motor.liftForce = param.forceOnIdle;
		
		FlapEnd();
		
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
		
		// Descent shaping applies only in the air above downHeight and while falling slower than
		// maxDownSpeed.
		if (!onGround && altitude > param.downHeight) {
		
			if (param.exponent==0 && param.exponentDown==0) {
				
				if (verticalVelocity > -param.maxDownSpeed) {
					
					// The linear model is keyed on prevTouchDelta. Up to timeDown it adds a fixed
					// downTapSpeed, then a push that fades to zero at downSpeed + timeDown, and
					// beyond that a steady downFreeSpeed.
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
				
					// Takes the shorter of freeFlyTime and prevTouchDelta. For example,
					// exponentDown 2 and 0.3 give -0.6, which is then limited to at most
					// maxDownAcc downward.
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
			// Below zeroVelocityHeight the factor multiplies horizontalAcceleration, otherwise
			// horizontalSlow. With zeroVelocityHeight 4 and altitude 5 the result is 1 times
			// horizontalSlow.
			motor.runForce = (param.zeroVelocityHeight - altitude + 2) * (altitude < param.zeroVelocityHeight ? param.horizontalAcceleration : param.horizontalSlow);
		}
		// Runs after either branch: a negative force while moving backwards becomes 1.
		if (horizontalVelocity < 0 && motor.runForce < 0) {
			motor.runForce = 1;
		}
	}

	/// <summary>
	/// Polled input: key 1 steps the wing level and key 2 the fairing level, and each wraps to 0
	/// past maxLevel, so wing 6 becomes 0. Returns true if either key was pressed. It only edits
	/// upgrade and attaches no parts itself.
	/// </summary>
	public override bool SwitchUpgrade() {
		
		bool updated = false;
		
		#region Gadgets Swithcing
			if (Input.GetKeyDown("1")) {
				upgrade[(int)Upgrade.Wing]++;
				if (upgrade[(int)Upgrade.Wing] > maxLevel[(int)Upgrade.Wing]) {
					upgrade[(int)Upgrade.Wing] = 0;
				}
				updated = true;
			}
			if (Input.GetKeyDown("2")) {
				upgrade[(int)Upgrade.Fair]++;
				if (upgrade[(int)Upgrade.Fair] > maxLevel[(int)Upgrade.Fair]) {
					upgrade[(int)Upgrade.Fair] = 0;
				}
				updated = true;
			}
			#endregion
		
		return updated;
	}

}
