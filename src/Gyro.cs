/*
 * Builds the Gyro vehicle from per-upgrade levels, removes and restores parts during play, picks a
 * chassis to suit the stage surface, and turns touch input into vertical velocity and altitude
 * into horizontal force. Set has to run first. It fills the upgrade arrays through GetGadgetry,
 * attaches the matching part objects, then hides every chassis and selects one. The upgrade array
 * holds the current levels and shopUpgrade holds the bought levels. Loose zeroes entries in
 * upgrade, and Fix copies them back from shopUpgrade. FixedUpdate selects the chassis again on
 * every physics step and sets motor.runForce.
 */
using UnityEngine;
using System.Collections.Generic;

//Летательный аппарат Гиро
public class Gyro : Vehicle
{
	/// <summary>
	/// Each value is an index into upgrade, shopUpgrade and maxLevel; count sizes those arrays, so
	/// it must stay the last member.
	/// </summary>
	public enum Upgrade
	{
		Rotor,
		Thrower,
		Wheel,
		Ski,
		Pogo,
		Box,
		Attractor,
		Light,

		count
	}
	
	/// <summary>
	/// Chassis chosen by the last SelectChassis call, so a chassis is only swapped when the stage
	/// type asks for a different one; Set resets it to null to force a fresh choice.
	/// </summary>
	Part prevChassis;
	
	/// <summary>
	/// One maximum level per Upgrade value, in enum order; Light tops out at 1. Only kid mode reads
	/// these.
	/// </summary>
	public int [] maxLevel = new int [] {3,3,3,3,3,3,3,1};
	
	//Получение улучшений в магазине
	private void GetGadgetry()
	{
		// The arrays are built only once, so later Set calls keep the current levels, including
		// parts lost since. Outside kid mode, with no storage or without loadFromShop, every level
		// stays 0.
		if (upgrade == null || shopUpgrade == null)
		{
			upgrade	= new int[(int)Upgrade.count];
			shopUpgrade	= new int[(int)Upgrade.count];
			//Если детская комната
			if (GameManager.isActiveKidMode)
			{
				for (int i=0;i<(int)Upgrade.count;i++)
				{
					upgrade[i] = maxLevel[i];
					shopUpgrade[i] = maxLevel[i];
				}
			}
			else
			if (Game.gadgetryStorage != null && player.loadFromShop) 
			{
				// Shop entries are read at an offset from Gyro_wheels, and the switch maps each
				// offset to its enum slot; for example i = 0 is Gyro_wheels and fills the Wheel
				// slot. A null entry means level 0, and offsets with no case leave their slot
				// untouched.
				VehicleShop.Part [] cars = Game.gadgetryStorage.gyro.GetBuyParts();
				for (int i=0;i<(int)Upgrade.count;i++)
					switch (i+(int)VehicleShop.Part.partType.Gyro_wheels)
					{
						case (int)VehicleShop.Part.partType.Gyro_wheels:upgrade[(int)Upgrade.Wheel] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_skis:upgrade[(int)Upgrade.Ski] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_pogo:upgrade[(int)Upgrade.Pogo] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_box:upgrade[(int)Upgrade.Box] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_attractor:upgrade[(int)Upgrade.Attractor] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_propeller:upgrade[(int)Upgrade.Rotor] = (cars[i] == null?0:cars[i].level);break;
						case (int)VehicleShop.Part.partType.Gyro_birdthrower:upgrade[(int)Upgrade.Thrower] = (cars[i] == null?0:cars[i].level);break;
					}
				// Light does not come from the shop list; it is 1 or 0 from the player flag.
				upgrade[(int)Upgrade.Light] = (player.isLightDefender?1:0);
				// The shop levels become the baseline that Fix restores.
				for (int i=0;i<(int)Upgrade.count;i++)
					shopUpgrade[i] = upgrade[i];
			}
		}
	}
	//Потеря
	public override bool Loose()
	{
		// Returns false when nothing can be removed. The rotor only counts above level 1, so a
		// level-1 rotor is never lost. Box and light are never removed here.
		if ((!rotor || upgrade[(int)Upgrade.Rotor] <= 1) && !thrower && !chassis && ! attractor)
			return false;
		// Starts at a random slot from 0 to 3 and steps through them in a cycle. The check above
		// guarantees that one case matches, so the loop ends.
		int part = Random.Range(0,4);
		while (true)
		{
			switch (part)
			{
			case 0:if (attractor) 
				{
					upgrade[(int)Upgrade.Attractor] = 0;
					attractor.Detach();
					attractor = null;
					return true;
				}
				break;
			case 1:if (rotor && upgrade[(int)Upgrade.Rotor] > 1) 
				{
					upgrade[(int)Upgrade.Rotor] = 0;
					rotor.Detach();
					rotor = null;
					return true;
				}
				break;
			case 2:if (thrower) 
				{
					upgrade[(int)Upgrade.Thrower] = 0;
					thrower.Detach();
					thrower = null; 
					return true;
				}
				break;
			case 3:if (chassis) 
				{
					// Only the level of the chassis type that is currently mounted is cleared; the
					// other chassis types keep their levels.
					if (chassis == chassisSki) 
						upgrade[(int)Upgrade.Ski] = 0;
					if (chassis == chassisWheel) 
						upgrade[(int)Upgrade.Wheel] = 0;
					if (chassis == chassisPogo) 
						upgrade[(int)Upgrade.Pogo] = 0;
					
					// The reference is nulled after Detach, which is what the null checks in
					// Touch, Untouch and PushChassis rely on.
					chassis.Detach(); 
					chassis = null; 
					return true;
				}
				break;
			}
			part = (part + 1) % 4;
		}
	}
	//Починка до лучшего состояния
	public override bool Fix()
	{
		// Fixing is allowed when any slot differs from its shop level. A chassis slot only counts
		// when the stage surface suits it.
		bool canFix = false;
		for (int i=0;i<(int)Upgrade.count;i++)
			if (upgrade[i] != shopUpgrade[i]) 
			{
				if (i == (int)Upgrade.Ski)
				{
					if (player.stageType == StageType.Water || player.stageType == StageType.Ice)
						canFix = true;
				}
				else
				if (i == (int)Upgrade.Wheel)
				{
					if (player.stageType == StageType.Ground || player.stageType == StageType.Sand) 
						canFix = true;
				}
				else
				if (i == (int)Upgrade.Pogo)
				{
					if (player.stageType == StageType.Rock) 
						canFix = true;
				}
				else
					canFix = true;
			}
		if (!canFix)
			return false;
		// Uses the same random start and cycle as Loose. Only the level entry is reset; no part
		// object is attached here.
		int part = Random.Range(0,4);
		while (true)
		{
			switch (part)
			{
			case 0:if (upgrade[(int)Upgrade.Attractor] != shopUpgrade[(int)Upgrade.Attractor]) 
				{
					upgrade[(int)Upgrade.Attractor] = shopUpgrade[(int)Upgrade.Attractor];
					return true;
				}
				break;
			case 1:if (upgrade[(int)Upgrade.Rotor] != shopUpgrade[(int)Upgrade.Rotor]) 
				{
					upgrade[(int)Upgrade.Rotor] = shopUpgrade[(int)Upgrade.Rotor];
					return true;
				}
				break;
			case 2:if (upgrade[(int)Upgrade.Thrower] != shopUpgrade[(int)Upgrade.Thrower]) 
				{
					upgrade[(int)Upgrade.Thrower] = shopUpgrade[(int)Upgrade.Thrower];
					return true;
				}
				break;
			// Case 3 restores only the chassis that suits the current surface: skis on water or
			// ice, wheels on ground or sand, pogo on rock.
			case 3:if (upgrade[(int)Upgrade.Ski] != shopUpgrade[(int)Upgrade.Ski] && (player.stageType == StageType.Water || player.stageType == StageType.Ice)) 
				{
					upgrade[(int)Upgrade.Ski] = shopUpgrade[(int)Upgrade.Ski];
					return true;
				}
				else
				if (upgrade[(int)Upgrade.Wheel] != shopUpgrade[(int)Upgrade.Wheel] && (player.stageType == StageType.Ground || player.stageType == StageType.Sand)) 
				{
					upgrade[(int)Upgrade.Wheel] = shopUpgrade[(int)Upgrade.Wheel];
					return true;
				}
				else
				if (upgrade[(int)Upgrade.Pogo] != shopUpgrade[(int)Upgrade.Pogo] && player.stageType == StageType.Rock) 
				{
					upgrade[(int)Upgrade.Pogo] = shopUpgrade[(int)Upgrade.Pogo];
					return true;
				}
				break;
			}
			part = (part + 1) % 4;
		}
	}
	//Установка новой модели
	public override void Set()
	{
		// The list of part type names is built once per player and shared through
		// player.gyroAllParts; ListDocParts runs only on that first build.
		if (allParts == null)
		{
			if (player.gyroAllParts == null)
			{
				player.gyroAllParts	= new List<string>();
				allParts = player.gyroAllParts;
				allParts.Add(typeof(GyroRest).ToString());
				allParts.Add(typeof(Rack).ToString());
				allParts.Add(typeof(SkiFrame).ToString());
				allParts.Add(typeof(Wheel1).ToString());
				allParts.Add(typeof(WheelCol).ToString());
				allParts.Add(typeof(Wheel2).ToString());
				allParts.Add(typeof(Wheel3).ToString());
				allParts.Add(typeof(Rotor1).ToString());
				allParts.Add(typeof(Rotor2).ToString());
				allParts.Add(typeof(Rotor3).ToString());
				allParts.Add(typeof(Hand4).ToString());
				allParts.Add(typeof(Hand5).ToString());
				allParts.Add(typeof(Thrower1).ToString());
				allParts.Add(typeof(Thrower2).ToString());
				allParts.Add(typeof(Thrower3).ToString());
				allParts.Add(typeof(Mask).ToString());
				allParts.Add(typeof(Ski1).ToString());
				allParts.Add(typeof(Ski2).ToString());
				allParts.Add(typeof(Ski3).ToString());
				allParts.Add(typeof(Box1).ToString());
				allParts.Add(typeof(Box2).ToString());
				allParts.Add(typeof(Box3).ToString());
				allParts.Add(typeof(Box3Trail).ToString());
				allParts.Add(typeof(Pogo1).ToString());
				allParts.Add(typeof(Pogo2).ToString());
				allParts.Add(typeof(Pogo3).ToString());
				allParts.Add(typeof(Attractor1).ToString());
				allParts.Add(typeof(Attractor2).ToString());
				allParts.Add(typeof(Attractor3).ToString());
				allParts.Add(typeof(Light1).ToString());
				allParts.Add(typeof(Light2).ToString());
				allParts.Add(typeof(Light3).ToString());
				allParts.Add(typeof(Light4).ToString());
				ListDocParts();
			}
			else
				allParts = player.gyroAllParts;
		}
		LoadParam();
		
		base.Set();
		
		// Must run before the switches below, since they read upgrade.
		GetGadgetry();
		
		// Debug-style branch that attaches every variant at once, whatever the levels. Rotor and
		// ski point to the level-1 parts, and box, thrower and attractor references are not
		// assigned.
		if (player.showAllParts)
		{
			AddPart<GyroRest>(ref gyroRest,"Gyro Rest",this);
			vehi = gyroRest;
			motor = vehi;
			
			AddPart<Rotor1>(ref rotor1,"Rotor 1",vehi);
			rotor = rotor1;
			AddPart<Rotor2>(ref rotor2,"Rotor 2",vehi);
			AddPart<Rotor3>(ref rotor3,"Rotor 3",vehi);
			AddPart<Rack>(ref rack,"Rack",vehi);
			AddPart<WheelCol>(ref wheelCol,"WheelCol",rack);
			AddPart<Wheel1>(ref wheel1,"Wheel 1",wheelCol);
			AddPart<Wheel2>(ref wheel2,"Wheel 2",wheelCol);
			AddPart<Wheel3>(ref wheel3,"Wheel 3",wheelCol);
			chassisWheel = rack;
			AddPart<SkiFrame>(ref skiFrame,"Ski Frame",vehi);
			AddPart<Ski1>(ref ski1,"Ski 1",skiFrame);
			chassisSki = skiFrame;
			ski = ski1;
			AddPart<Ski2>(ref ski2,"Ski 2",skiFrame);
			AddPart<Ski3>(ref ski3,"Ski 3",skiFrame);
			
			AddPart<Pogo1>(ref pogo1,"Pogo 1",vehi);
			chassisPogo = pogo1;
			AddPart<Pogo2>(ref pogo2,"Pogo 2",vehi);
			AddPart<Pogo3>(ref pogo3,"Pogo 3",vehi);
			
			AddDoc(vehi);
			
			AddPart<Hand4>(ref hand4,"Hand 4",body);
			AddPart<Hand5>(ref hand5,"Hand 5",hand4);
			AddPart<Thrower1>(ref thrower1,"Thrower 1",hand5);
			AddPart<Thrower2>(ref thrower2,"Thrower 2",hand5);
			AddPart<Thrower3>(ref thrower3,"Thrower 3",hand5);
			
			AddPart<Box1>(ref box1,"Box 1",vehi);
			AddPart<Box2>(ref box2,"Box 2",vehi);
			AddPart<Box3>(ref box3,"Box 3",vehi);
			AddPart<Box3Trail>(ref box3Trail,"Box 3 Trail",box3);
			
			AddPart<Attractor1>(ref attractor1,"Attractor 1",vehi);
			AddPart<Attractor2>(ref attractor2,"Attractor 2",vehi);
			AddPart<Attractor3>(ref attractor3,"Attractor 3",vehi);
			
			AddPart<Light1>(ref light1,"Light 1",vehi);
			AddPart<Light2>(ref light2,"Light 2",light1);
			AddPart<Light3>(ref light3,"Light 3",light2);
			AddPart<Light4>(ref light4,"Light 4",light3);
		}
		else
		{
			// Normal branch attaches one variant per slot according to its level. Level 0 attaches
			// nothing, except for the rotor, where 0 and 1 both give Rotor1, so a rotor is always
			// present.
			AddPart<GyroRest>(ref gyroRest,"Gyro Rest",this);
			vehi = gyroRest;
			motor = vehi;
			//ROTOR
			switch (upgrade[(int)Upgrade.Rotor])
			{
			case 0:
			case 1:AddPart<Rotor1>(ref rotor1,"Rotor 1",vehi);
				rotor = rotor1;break;
			case 2:AddPart<Rotor2>(ref rotor2,"Rotor 2",vehi);
				rotor = rotor2;break;
			case 3:AddPart<Rotor3>(ref rotor3,"Rotor 3",vehi);
				rotor = rotor3;break;
			}
			// Wheels hang from WheelCol, which hangs from Rack; Rack is the chassis object that
			// gets shown and hidden.
			switch (upgrade[(int)Upgrade.Wheel])
			{
			case 1:AddPart<Rack>(ref rack,"Rack",vehi);
				chassisWheel = rack;
				AddPart<WheelCol>(ref wheelCol,"WheelCol",rack);
				AddPart<Wheel1>(ref wheel1,"Wheel 1",wheelCol);break;
			case 2:AddPart<Rack>(ref rack,"Rack",vehi);
				chassisWheel = rack;
				AddPart<WheelCol>(ref wheelCol,"WheelCol",rack);
				AddPart<Wheel2>(ref wheel2,"Wheel 2",wheelCol);break;
			case 3:AddPart<Rack>(ref rack,"Rack",vehi);
				chassisWheel = rack;
				AddPart<WheelCol>(ref wheelCol,"WheelCol",rack);
				AddPart<Wheel3>(ref wheel3,"Wheel 3",wheelCol);break;
			}
			switch (upgrade[(int)Upgrade.Ski])
			{
			case 1:AddPart<SkiFrame>(ref skiFrame,"Ski Frame",vehi);
				AddPart<Ski1>(ref ski1,"Ski 1",skiFrame);
				chassisSki = skiFrame;
				ski = ski1;break;
			case 2:AddPart<SkiFrame>(ref skiFrame,"Ski Frame",vehi);
				AddPart<Ski2>(ref ski2,"Ski 2",skiFrame);
				chassisSki = skiFrame;
				ski = ski2;break;
			case 3:AddPart<SkiFrame>(ref skiFrame,"Ski Frame",vehi);
				AddPart<Ski3>(ref ski3,"Ski 3",skiFrame);
				chassisSki = skiFrame;
				ski = ski3;break;
			}
			switch (upgrade[(int)Upgrade.Pogo])
			{
			case 1:AddPart<Pogo1>(ref pogo1,"Pogo 1",vehi);
				chassisPogo = pogo1;break;
			case 2:AddPart<Pogo2>(ref pogo2,"Pogo 2",vehi);
				chassisPogo = pogo2;break;
			case 3:AddPart<Pogo3>(ref pogo3,"Pogo 3",vehi);
				chassisPogo = pogo3;break;
			}
			
			AddDoc(vehi);
			
			// Whenever a thrower is attached, hand2 is also moved to local z 0.0001.
			switch (upgrade[(int)Upgrade.Thrower])
			{
			case 1:AddPart<Hand4>(ref hand4,"Hand 4",body);
				p = hand2.transform.localPosition;
				p.z = 0.0001f;
				hand2.transform.localPosition = p;
				AddPart<Hand5>(ref hand5,"Hand 5",hand4);
				AddPart<Thrower1>(ref thrower1,"Thrower 1",hand5);
				thrower = thrower1;break;
			case 2:AddPart<Hand4>(ref hand4,"Hand 4",body);
				p = hand2.transform.localPosition;
				p.z = 0.0001f;
				hand2.transform.localPosition = p;
				AddPart<Hand5>(ref hand5,"Hand 5",hand4);
				AddPart<Thrower2>(ref thrower2,"Thrower 2",hand5);
				thrower = thrower2;break;
			case 3:AddPart<Hand4>(ref hand4,"Hand 4",body);
				p = hand2.transform.localPosition;
				p.z = 0.0001f;
				hand2.transform.localPosition = p;
				AddPart<Hand5>(ref hand5,"Hand 5",hand4);
				AddPart<Thrower3>(ref thrower3,"Thrower 3",hand5);
				thrower = thrower3;break;
			}
	
			switch (upgrade[(int)Upgrade.Box])
			{
			case 1:AddPart<Box1>(ref box1,"Box 1",vehi);
				box = box1;break;
			case 2:AddPart<Box2>(ref box2,"Box 2",vehi);
				box = box2;break;
			case 3:AddPart<Box3>(ref box3,"Box 3",vehi);
				box = box3;
				AddPart<Box3Trail>(ref box3Trail,"Box 3 Trail",box3);break;
			}

			switch (upgrade[(int)Upgrade.Attractor])
			{
			case 1:AddPart<Attractor1>(ref attractor1,"Attractor 1",vehi);
				attractor = attractor1;break;
			case 2:AddPart<Attractor2>(ref attractor2,"Attractor 2",vehi);
				attractor = attractor2;break;
			case 3:AddPart<Attractor3>(ref attractor3,"Attractor 3",vehi);
				attractor = attractor3;break;
			}

			// Light level 1 attaches a chain of four parts, each parented to the one before, and
			// sets light4's animation to frame 7.
			int lightLvl = upgrade[(int)Upgrade.Light];
			if (lightLvl == 1)
			{
				AddPart<Light1>(ref light1,"Light 1",vehi);
				AddPart<Light2>(ref light2,"Light 2",light1);
				AddPart<Light3>(ref light3,"Light 3",light2);
				AddPart<Light4>(ref light4,"Light 4",light3);
				light4.anim.SetFrame(7);
			}
		}
		
		main = body;
		
		motor.liftForce = param.forceOnIdle;
		motor.animSpeed = 10;
		gyroRest.angleForce = 0;
		
		// Each chassis is assigned to chassis in turn and retracted, so all three start hidden.
		chassis = chassisPogo;RetractChassis();
		chassis = chassisSki;RetractChassis();
		chassis = chassisWheel;RetractChassis();
		
		// Clearing prevChassis forces SelectChassis to choose and push a chassis. The retract that
		// follows hides it again until FixedUpdate pushes it once verticalVelocity is below 10.
		prevChassis = null;
		SelectChassis();RetractChassis();
		
		player.dying = false;

		// The ambient sound only starts if the gyroplane clip is loaded.
		if (Player.soundData.gyroplane != null) player.PlayCurrentVehicleEmbient();
	}
	//Выбор подходящего для уровня шасси
	public void SelectChassis()
	{
		// Any stage type other than those listed leaves nextChassis null.
		Part nextChassis = null;
		if (player.stageType == StageType.Ground || player.stageType == StageType.Sand)
			nextChassis = chassisWheel;
		else
		if (player.stageType == StageType.Ice || player.stageType == StageType.Water)
			nextChassis = chassisSki;
		else
		if (player.stageType == StageType.Rock)
			nextChassis = chassisPogo;
		// A null choice always enters this block, so with no chassis rigidGround is set again on
		// every call.
		if (nextChassis != prevChassis || nextChassis == null)
		{
			RetractChassis();
			chassis = nextChassis;
			PushChassis();
			// Pogo, or no chassis at all, makes the ground rigid; wheels and skis make it
			// non-rigid.
			if (chassis == chassisPogo || chassis == null)
			{
				if (player.rigidGround == false)
					player.rigidGround = true;
			}
			else
			{
				if (player.rigidGround == true)
					player.rigidGround = false;
			}
			prevChassis = nextChassis;
		}
	}
	//Тапнули
	public override void Touch(float prevTouchDelta)
	{
		// Switches to jump lift and animation, and sets the evil face unless the player is cold or
		// frozen.
		motor.liftForce = param.forceOnJump;
		if (rotor !=null)
			rotor.animSpeed = param.animOnTouch;
		body.clip = (int)Body.State.jump;
		if (!player.cold && !player.frozen)
			head.clip = (int)Head.State.evil;
		// A fall is first cut by the cutOut fraction. For example, verticalVelocity -4 with cutOut
		// 0.5 adds 2, leaving -2, and then speedOnTouch is added.
		if (verticalVelocity < 0)
			AddVerticalVelocity(-verticalVelocity*param.cutOut);
		AddVerticalVelocity(param.speedOnTouch);
	}
	//Во время тапа
	public override void Touched(float prevTouchDelta, float thisTouchLen)
	{
		//Моргаем
		if (thisTouchLen > param.tapTime && thisTouchLen < param.tapTime + 0.05f && !player.cold && !player.frozen)
			head.clip = (int)Head.State.happy;
		//Летим вверх
		if (param.exponent == 0 && param.exponentDown == 0)
		{
			// Linear mode, used when both exponents are 0. For the first timeUp seconds, each call
			// adds upTapSpeed. After that, the amount added shrinks linearly and reaches 0 at
			// upSpeed + timeUp. For example, with timeUp 0.1, upSpeed 0.5 and a touch length of
			// 0.3, the call adds 0.3.
			if (verticalVelocity < param.maxUpSpeed)
			{
				if (thisTouchLen <= param.timeUp)
					AddVerticalVelocity(param.upTapSpeed);
				else
				if (thisTouchLen < param.upSpeed + param.timeUp)
				{
					float additionalvelocity = param.upSpeed + param.timeUp - thisTouchLen;
					AddVerticalVelocity(additionalvelocity);
				}
			}
		}
		else
		{
			if (verticalVelocity < param.maxUpSpeed)
			{
				// Exponential mode adds exponent times the touch length, capped at maxTimeAcc.
				// Both modes only act while below maxUpSpeed.
				float additionalvelocity = param.exponent*thisTouchLen;
				if (additionalvelocity > param.maxTimeAcc)additionalvelocity = param.maxTimeAcc;
				AddVerticalVelocity(additionalvelocity);
			}
		}
	}
	//Закончили тапать
	public override void Untouch(float prevTouchDelta, float thisTouchLen)
	{
		// Mirrors Touch: idle lift, idle animation and normal face are restored.
		motor.liftForce = param.forceOnIdle;
		if (rotor !=null)
			rotor.animSpeed = param.animOnIdle;
		body.clip = (int)Body.State.idle;
		if (!player.cold && !player.frozen)
			head.clip = (int)Head.State.normal;
		// A climb is cut by the cutOutDown fraction before speedOnUntouch is subtracted.
		if (verticalVelocity > 0)
			AddVerticalVelocity(-verticalVelocity*param.cutOutDown);
		AddVerticalVelocity(-param.speedOnUntouch);
	}
	//После тапа
	public override void Untouched(float prevTouchDelta, float freeFlyTime)
	{
		// Pushes down only while airborne and above downHeight.
		if (!onGround && altitude > param.downHeight)
		{
			if (param.exponent == 0 && param.exponentDown == 0)
			{
				if (verticalVelocity > -param.maxDownSpeed)
				{
					// prevTouchDelta serves as the time since release. For example, with timeDown
					// 0.1, downSpeed 0.5 and prevTouchDelta 0.4, the call adds -0.2. Beyond
					// downSpeed + timeDown, a constant -downFreeSpeed is applied.
					if (prevTouchDelta <= param.timeDown)
						AddVerticalVelocity(-param.downTapSpeed);
					else
					if (prevTouchDelta < param.downSpeed + param.timeDown)
					{
						float additionalvelocity = -(param.downSpeed + param.timeDown - prevTouchDelta);
						AddVerticalVelocity(additionalvelocity);
					}
					else AddVerticalVelocity(-param.downFreeSpeed);
				}
			}
			else
			{
				if (verticalVelocity > -param.maxDownSpeed)
				{
					// Uses the smaller of freeFlyTime and prevTouchDelta, with the push capped at
					// maxDownAcc.
					float additionalvelocity = -param.exponentDown*(freeFlyTime < prevTouchDelta? freeFlyTime : prevTouchDelta);
					if (additionalvelocity < -param.maxDownAcc)additionalvelocity = -param.maxDownAcc;
					AddVerticalVelocity(additionalvelocity);
				}
			}
		}
	}
	//Спрятать шасси
	public void RetractChassis()
	{
		// SetActiveRecursively hides the children too, which is why PushChassis reactivates the
		// specific wheel or ski child.
		if (chassis != null)
			chassis.gameObject.SetActiveRecursively(false);
	}
	//Раскрыть шасси
	public void PushChassis()
	{
		// Nothing is shown after a win or while dying. Pogo needs only its own object activated.
		if (chassis != null && !player.win && ! player.dying)
		{
			chassis.gameObject.active = true;
			if (chassis == chassisWheel)
			switch (upgrade[(int)Upgrade.Wheel])
			{
			case 1:wheelCol.gameObject.active = true;
				wheel1.gameObject.active = true;break;
			case 2:wheelCol.gameObject.active = true;
				wheel2.gameObject.active = true;break;
			case 3:wheelCol.gameObject.active = true;
				wheel3.gameObject.active = true;break;
			}
			else 
			if (chassis == chassisSki)
			switch (upgrade[(int)Upgrade.Ski])
			{
			case 1:ski1.gameObject.active = true;break;
			case 2:ski2.gameObject.active = true;break;
			case 3:ski3.gameObject.active = true;break;
			}
		}
	}
	
	void FixedUpdate()
	{	
		//Выбор подходящего для типа уровня шасси
		SelectChassis();
		//Обработка горизонтальной скорости
		if (!player.frozen && ! player.tumbling)
		{
			// A hidden chassis reappears only while verticalVelocity is below 10.
			if (chassis != null && !chassis.gameObject.active && verticalVelocity < 10)
				PushChassis();
			// Boost or slowdown zero the run force entirely.
			if (boost || slowdown)
				motor.runForce = 0;
			else
			if (onGround)
				motor.runForce = param.wheelForceOnGround; //При приземлении
			else
			if (altitude < param.zeroVelocityHeight) 
			{
				// Below zeroVelocityHeight the factor is always above 2. For example, with height
				// 5, altitude 1 and horizontalAcceleration 2, the force is (5 - 1 + 2) * 2 = 12.
				motor.runForce = (param.zeroVelocityHeight - altitude + 2)*param.horizontalAcceleration; //При подлёте к земле ускоряемся до нужной скорости
				// When already moving backward, a negative force is replaced by 1.
				if (horizontalVelocity < 0 && motor.runForce < 0)
					motor.runForce = 1;
			}
			else 
			{
				// The factor drops as the gyro climbs and turns negative above zeroVelocityHeight
				// + 2. For example, with height 5 and altitude 9 the factor is -2, which is then
				// multiplied by horizontalSlow.
				motor.runForce = (param.zeroVelocityHeight - altitude + 2)*param.horizontalSlow; //При взлёте мы тормозим
				if (horizontalVelocity < 0 && motor.runForce < 0)
					motor.runForce = 1;
			}
		}
	}
	//Обработка в конце каждого кадра
	public override void VehicleLateUpdate()
	{
		//Лыжам нужно ориентироваться по поверхности
		if (chassisSki != null)
		{
			// On the ground the skis follow the ground angle; in the air they tilt by half the
			// vertical velocity, so climbing at 4 gives -2 degrees.
			float shiftAngle = player.onGround ? player.groundAngle : -verticalVelocity*0.5f;
			float curAngle = ski.transform.rotation.eulerAngles.z;
			float deltaAngle = shiftAngle - curAngle;
			// The difference is wrapped into -180..180 and then clamped to 2 degrees per frame.
			// For example, current 350 and target 10 give -340, which wraps to 20 and clamps to 2,
			// so the new angle is 352.
			if (deltaAngle > 180)deltaAngle -= 360;
			if (deltaAngle < -180)deltaAngle += 360;
			if (deltaAngle > 2)deltaAngle = 2;
			if (deltaAngle < -2)deltaAngle = -2;
			ski.transform.rotation = Quaternion.Euler(0,0,curAngle+deltaAngle);
		}
		base.VehicleLateUpdate();
	}
	//Получить степень прокачки определённой фичи
	public int GetPartLevel(Upgrade upgradeType)
	{
		// Returns the current level, which can be lower than the shop level after a loss.
		return upgrade[(int)upgradeType];
	}
}
