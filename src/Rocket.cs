/*
 * Sets up a fixed rocket from one rest part and its trace, with no upgrade levels. Touch input
 * changes lift and vertical velocity with the same hold models as the other vehicles, but only the
 * body clip changes, never the head. FixedUpdate sets the forward drive from altitude.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rocket : Vehicle {
	
	// Numbers of the damage clips Rocket2 and Rocket3, counted from 1.
	public enum ClipType { crush1 = 2, crush2 }

	/// <summary>
	/// Set resets this to zero on every setup.
	/// </summary>
	public int crushCount;
	
	public override void Set () {
		// The two part names are stored on player, and ListDocParts runs only when the list is
		// first built.
		if (allParts == null) {
			if (player.rocketAllParts == null) {
				player.rocketAllParts = new System.Collections.Generic.List<string>();
				allParts = player.rocketAllParts;
				allParts.Add(typeof(RocketRest).ToString());
				allParts.Add(typeof(RocketTrace).ToString());
				ListDocParts();
			} else {
				allParts = player.rocketAllParts;
			}
		}
		
		LoadParam();
		
		base.Set();
		
		AddPart<RocketRest> (ref rocketRest, "Rocket Rest", this);
		vehi = rocketRest;
		AddPart<RocketTrace> (ref rocketTrace, "RocketTrace", vehi);
		AddDoc(vehi);
		
		// Turns on the frontal object, which none of the other vehicles here does.
		frontal.gameObject.active = true;
		
		motor = vehi;
		
		main = body;
		
		motor.liftForce = 0;
		
		player.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;

		player.dying = false;
		
		// Starts with the body idle, a fearful head and the rocket part idle. Touch and Untouch
		// then switch only the body clip.
		body.clip = (int)Body.State.idle;
		head.clip = (int)Head.State.fear;
		rocketRest.clip = (int)RocketRest.State.idle;
		
		crushCount = 0;
		
		if (Player.soundData.rocket != null) {
			player.PlayCurrentVehicleEmbient();
		}
	}
	
	/// <summary>
	/// Sets jump lift and, if falling, cancels a cutOut share of the fall before adding
	/// speedOnTouch. For example, velocity -2 and cutOut 1 leave 0 before that push.
	/// </summary>
	public override void Touch (float prevTouchDelta) {
		
		motor.liftForce = param.forceOnJump;

		body.clip = (int)Body.State.jump;
		
		if (verticalVelocity < 0) {
			AddVerticalVelocity(- verticalVelocity * param.cutOut, false);
		}
		AddVerticalVelocity(param.speedOnTouch, false);
		
	}
	
	public override void Touched(float prevTouchDelta, float thisTouchLen) {

		// Uses the linear hold model when both exponents are zero. Otherwise the push is
		// proportional to hold length and capped at maxTimeAcc.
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
		
		if (verticalVelocity > 0) {
			AddVerticalVelocity(- verticalVelocity * param.cutOutDown, false);
		}
		AddVerticalVelocity(-param.speedOnUntouch, false);
	}
	
	public override void Untouched(float prevTouchDelta, float freeFlyTime) {
		
		// Shapes the descent only in the air above downHeight, and stops adding speed once falling
		// at maxDownSpeed.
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
			// The drive has the same altitude form: zeroVelocityHeight 6 and altitude 6 give 2
			// times horizontalSlow.
			motor.runForce = (param.zeroVelocityHeight - altitude + 2) * (altitude < param.zeroVelocityHeight ? param.horizontalAcceleration : param.horizontalSlow);
		}
		if (horizontalVelocity < 0 && motor.runForce < 0) {
			motor.runForce = 1;
		}
	}
}
