/*
 * Holds one player's craft as a set of Part objects, keeps the player's speed and those parts'
 * rigidbodies in step, and applies per-frame speed limits, cold and frozen states and a lift boost
 * for low altitude. LoadParam must run before any AddPart call, since AddPart looks up each part's
 * settings in asset.partParam by full type name; ListDocParts fills allParts so LoadParam can
 * create entries that are missing. Every velocity setter writes the Player first and then each
 * live part rigidbody, and sets boost or slowdown when horizontal speed crosses param.maxVelocity
 * or param.minVelocity. Param carries the float tuning values, and part modifiers are summed into
 * or taken out of it field by field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Stone;

public class Vehicle : MonoBehaviour
{

	#region Flag States

	/// <summary>
	/// Values repeat across groups: idle to twist count 0 to 3, hard to pepper count 2 to 7, and
	/// strike is 1, so bolt and hard share 2 and a value alone does not tell which name it came
	/// from.
	/// </summary>
	public const int idle = 0;
	public const int run = 1;
	public const int bolt = 2;
	public const int twist = 3;
	public const int hard = 2;
	public const int tumb = 3;
	public const int fall = 4;
	public const int aaa = 5;
	public const int cold = 6;
	public const int pepper = 7;
	public const int strike = 1;

	#endregion


	#region Classes

	/// <summary>
	/// Serializable, so Unity can store a Param inside assets and show it in the inspector; all of
	/// its members are plain floats.
	/// </summary>
	[System.Serializable]
	public class Param
	{

		#region Получение данных из модификаторов

		#region DelegeteCallback

		/// <summary>
		/// The destination field comes first and the source field second, both by ref, so one
		/// lambda can overwrite, add or subtract in place.
		/// </summary>
		internal delegate void PropertyCallback(ref float paramA, ref float paramB);

		#endregion

		/// <summary>
		/// Visits only five fields (horizontal acceleration, max and min velocity, wheel ground
		/// force, horizontal slow). AddTo and SubTo use it to undo their changes to these five in
		/// kid mode.
		/// </summary>
		internal void ProcessKidsParts(Param dest, PropertyCallback callBack)
		{
			callBack(ref dest.horizontalAcceleration, ref horizontalAcceleration);
			callBack(ref dest.maxVelocity, ref maxVelocity);
			callBack(ref dest.minVelocity, ref minVelocity);
			callBack(ref dest.wheelForceOnGround, ref wheelForceOnGround);
			callBack(ref dest.horizontalSlow, ref horizontalSlow);
		}

		/// <summary>
		/// Pairs each field of dest with the same field of this instance; the 57 calls cover all 57
		/// fields. A new field must be added here too, or CopyTo, AddTo and SubTo will skip it.
		/// </summary>
		internal void ProcessAllParts(Param dest, PropertyCallback callBack)
		{
			callBack(ref dest.upSpeed, ref upSpeed);
			callBack(ref dest.upTapSpeed, ref upTapSpeed);
			callBack(ref dest.maxUpSpeed, ref maxUpSpeed);
			callBack(ref dest.downSpeed, ref downSpeed);
			callBack(ref dest.downTapSpeed, ref downTapSpeed);
			callBack(ref dest.downFreeSpeed, ref downFreeSpeed);
			callBack(ref dest.maxDownSpeed, ref maxDownSpeed);
			callBack(ref dest.timeUp, ref timeUp);
			callBack(ref dest.timeDown, ref timeDown);
			callBack(ref dest.downHeight, ref downHeight);
			callBack(ref dest.forceOnJump, ref forceOnJump);
			callBack(ref dest.forceOnIdle, ref forceOnIdle);
			callBack(ref dest.maxAltitude, ref maxAltitude);
			callBack(ref dest.zeroVelocityHeight, ref zeroVelocityHeight);
			callBack(ref dest.horizontalAcceleration, ref horizontalAcceleration);
			callBack(ref dest.maxVelocity, ref maxVelocity);
			callBack(ref dest.minVelocity, ref minVelocity);
			callBack(ref dest.wheelRotateInAir, ref wheelRotateInAir);
			callBack(ref dest.wheelRotateOnGround, ref wheelRotateOnGround);
			callBack(ref dest.wheelForceOnGround, ref wheelForceOnGround);
			callBack(ref dest.tapEnergy, ref tapEnergy);
			callBack(ref dest.tapTime, ref tapTime);
			callBack(ref dest.exponent, ref exponent);
			callBack(ref dest.maxTimeAcc, ref maxTimeAcc);
			callBack(ref dest.maxDownAcc, ref maxDownAcc);
			callBack(ref dest.cutOut, ref cutOut);
			callBack(ref dest.horizontalSlow, ref horizontalSlow);
			callBack(ref dest.exponentDown, ref exponentDown);
			callBack(ref dest.cutOutDown, ref cutOutDown);
			callBack(ref dest.speedOnTouch, ref speedOnTouch);
			callBack(ref dest.speedOnUntouch, ref speedOnUntouch);
			callBack(ref dest.forceOnJumpTime, ref forceOnJumpTime);
			callBack(ref dest.jumpTimeMin, ref jumpTimeMin);
			callBack(ref dest.animOnTouch, ref animOnTouch);
			callBack(ref dest.animOnIdle, ref animOnIdle);
			callBack(ref dest.blockFastTouch, ref blockFastTouch);
			callBack(ref dest.chanceToDestroyFly, ref chanceToDestroyFly);
			callBack(ref dest.chanceToDestroyGround, ref chanceToDestroyGround);
			callBack(ref dest.chanceToDestroyCloud, ref chanceToDestroyCloud);
			callBack(ref dest.attractorRadius, ref attractorRadius);
			callBack(ref dest.fruitRadius, ref fruitRadius);
			callBack(ref dest.fruitChance, ref fruitChance);
			callBack(ref dest.jump, ref jump);
			callBack(ref dest.jumpHorizontal, ref jumpHorizontal);
			callBack(ref dest.turbineMinAltitude, ref turbineMinAltitude);
			callBack(ref dest.turbineTime, ref turbineTime);
			callBack(ref dest.turbineReloadTime, ref turbineReloadTime);
			callBack(ref dest.turbineForce, ref turbineForce);
			callBack(ref dest.turbineMaxAltitude, ref turbineMaxAltitude);
			callBack(ref dest.turbineFlyOverChance, ref turbineFlyOverChance);
			callBack(ref dest.energyRegeneration, ref energyRegeneration);
			callBack(ref dest.speedBonus, ref speedBonus);
			callBack(ref dest.speedBonusKoef, ref speedBonusKoef);
			callBack(ref dest.energyBonus, ref energyBonus);
			callBack(ref dest.energyBonusKoef, ref energyBonusKoef);
			callBack(ref dest.thoughtBonus, ref thoughtBonus);
			callBack(ref dest.thoughtBonusKoef, ref thoughtBonusKoef);
		}

		public void CopyTo(Param dest)
		{
			// Overwrites every field of dest with this instance's value.
			ProcessAllParts(dest, (ref float destValue, ref float sourceValue) => destValue = sourceValue);
		}

		internal void AddTo(Param dest)
		{
			// Adds every field, then in kid mode takes the five fields of ProcessKidsParts back
			// out, so they end unchanged. Example: dest.maxVelocity 10 plus modifier 3 gives 13,
			// then kid mode brings it back to 10.
			ProcessAllParts(dest, (ref float destValue, ref float sourceValue) => destValue += sourceValue);
			if (GameManager.isActiveKidMode)
			{
				ProcessKidsParts(dest, (ref float destValue, ref float sourceValue) => destValue -= sourceValue);
			}
		}

		internal void SubTo(Param dest)
		{
			// Mirror of AddTo. A pair of AddTo and SubTo cancels exactly only if
			// GameManager.isActiveKidMode reads the same at both calls; if it changes in between,
			// the five kid fields drift by the modifier.
			ProcessAllParts(dest, (ref float destValue, ref float sourceValue) => destValue -= sourceValue);
			if (GameManager.isActiveKidMode)
			{
				ProcessKidsParts(dest, (ref float destValue, ref float sourceValue) => destValue += sourceValue);
			}
		}

		#endregion
		
		
		public float upSpeed;
		public float upTapSpeed;
		public float maxUpSpeed;
		public float downSpeed;
		public float downTapSpeed;
		public float downFreeSpeed;
		public float maxDownSpeed;
		public float timeUp;
		public float timeDown;
		public float downHeight;//depreceted
		public float forceOnJump;//depreceted
		public float forceOnIdle;
		public float maxAltitude;
		public float zeroVelocityHeight;//depreceted
		public float horizontalAcceleration;
		public float maxVelocity;
		public float minVelocity;
		public float wheelRotateInAir;//depreceted
		public float wheelRotateOnGround;//depreceted
		public float wheelForceOnGround;
		public float tapEnergy;
		public float tapTime;
		public float exponent;
		public float maxTimeAcc;
		public float maxDownAcc;
		public float cutOut;
		public float horizontalSlow;
		public float exponentDown;
		public float cutOutDown;
		public float speedOnTouch;
		public float speedOnUntouch;
		public float forceOnJumpTime;
		public float jumpTimeMin;
		public float animOnTouch;
		public float animOnIdle;
		public float blockFastTouch;
		public float chanceToDestroyFly;
		public float chanceToDestroyGround;
		public float chanceToDestroyCloud;
		public float attractorRadius;
		public float fruitRadius;
		public float fruitChance;
		public float jump;
		public float jumpHorizontal;
		public float turbineMinAltitude;
		public float turbineTime;
		public float turbineReloadTime;
		public float turbineForce;
		public float turbineMaxAltitude;
		public float turbineFlyOverChance;
		public float energyRegeneration;
		public float speedBonus;
		public float speedBonusKoef;
		public float energyBonus;
		public float energyBonusKoef;
		public float thoughtBonus;
		public float thoughtBonusKoef;
	}

	#endregion


	#region Сампоставление с AcrtifactController

	/// <summary>
	/// Привязка к AcrtifactController
	/// </summary>
	public GyroRest gyroRest;//0

	public Rack rack;//1
	public SkiFrame skiFrame;//2
	public Wheel1 wheel1;//3
	public WheelCol wheelCol;//4
	public Wheel2 wheel2;//5
	public Wheel3 wheel3;//6
	public Rotor1 rotor1;//7
	public Rotor2 rotor2;//8
	public Rotor3 rotor3;//9
	public Thrower1 thrower1;//10
	public Thrower2 thrower2;//11
	public Thrower3 thrower3;//12
	public Mask mask;//13
	public Ski1 ski1;//14
	public Ski2 ski2;//15
	public Ski3 ski3;//16
	public Box1 box1;//17
	public Box2 box2;//18
	public Box3 box3;//19
	public Box3Trail box3Trail;//20
	public Pogo1 pogo1;//21
	public Pogo2 pogo2;//22
	public Pogo3 pogo3;//23
	public Attractor1 attractor1;//24
	public Attractor2 attractor2;//25
	public Attractor3 attractor3;//26
	public Light1 light1;//27
	public Light2 light2;//28
	public Light3 light3;//29
	public Light4 light4;//30
	public PlaneRest planeRest;//31
	public PlaneRotor planeRotor;//32
	public PlaneNose1 planeNose1;//33
	public PlaneNose2 planeNose2;//34
	public Windshield windshield;//35
	public PlaneTail1 planeTail1;//36
	public PlaneTail2 planeTail2;//37
	public PlaneWN1 planeWN1;//38
	public PlaneWN2 planeWN2;//39
	public PlaneWN3 planeWN3;//40
	public PlaneWN4 planeWN4;//41
	public PlaneWingF planeWingF;//42
	public PlaneWingB planeWingB;//43
	public PlaneTurbine1F planeTurbine1F;//44
	public PlaneTurbine1B planeTurbine1B;//45
	public PlaneTurbine2F planeTurbine2F;//46
	public PlaneTurbine2B planeTurbine2B;//47
	public PlaneTurbine3F planeTurbine3F;//48
	public PlaneTurbine3B planeTurbine3B;//49
	public PlaneTraceF planeTraceF;//50
	public PlaneTraceB planeTraceB;//51
	public OrniRest orniRest;//52
	public OrniRest2 orniRest2;//53
	public OrnNose ornNose;//54
	public OrnWindshield ornWindshield;//55
	public OrnTail1 ornTail1;//56
	public OrnTail2 ornTail2;//57
	public OrnWingF ornWingF;//58
	public OrnWingB ornWingB;//59
	public OrnWing1F ornWing1F;//60
	public OrnWing1B ornWing1B;//61
	public OrnWing2F ornWing2F;//62
	public OrnWing2B ornWing2B;//63
	public OrnWing3F ornWing3F;//64
	public OrnWing3B ornWing3B;//65
	public OrnSolar1F ornSolar1F;//66
	public OrnSolar1B ornSolar1B;//67
	public OrnSolar2F ornSolar2F;//68
	public OrnSolar2B ornSolar2B;//69
	public HoverRest hoverRest;//70
	public Ram1 ram1;//71
	public Ram2 ram2;//72
	public Ram3 ram3;//73
	public Turbine1 turbine1;//74
	public Turbine2 turbine2;//75
	public Turbine3 turbine3;//76
	public Turbine4 turbine4;//77
	public TurbineTrace turbineTrace;//78
	public Wing1 wing1;//79
	public Wing2 wing2;//80
	public WingJet wingJet;//81
	public WingTrace wingTrace;//82
	public RocketRest rocketRest;//83
	public RocketTrace rocketTrace;//84
	public int[] upgrade;//85
	public int[] shopUpgrade;//86

	#endregion
	
	
	#region Основные моменты игрока
	/// <summary>
	/// Обязательные компоненты для бэкполетта
	/// </summary>
	public Part motor, main, vehi;

	/// <summary>
	/// некоторые части которые могут быть моторами
	/// </summary>
	public Part chassisWheel, chassisSki, chassisPogo, chassis, turbineTrailF, turbineTrailB, turbineF, turbineB, rotor, ski, thrower, wingF, wingB, tail, nose, box, ram, attractor, wn;

	/// <summary>
	/// Другие участники, которые есть всегда
	/// </summary>
	public Body body;
	public Head head;
	public Cloak cloak;
	public Hand1 hand1;
	public Hand2 hand2;
	public Hand3 hand3;
	public Hand4 hand4;
	public Hand5 hand5;
	public Doc doc;
	public Frontal frontal;
	public Smoke smoke;
	public Frozen frozen;
	public Shield shield;

	/// <summary>
	/// Live tuning values that VehicleLateUpdate, Crash and the horizontal velocity setters read:
	/// max and min velocity, and the turbine altitude, time and force values.
	/// </summary>
	public Param param;
	public Player player;

	//List of all doc parts
	public List<string> allParts;
	#endregion
	#region Загрузка данных игрока

	/// <summary>
	/// Вся информация о ТТХ игрока
	/// </summary>
	public VehicleParam asset;
	/// <summary>
	/// нужно для проверки стал ли игрок невесомым
	/// </summary>
	public Param baseParam;
	#endregion
	/// <summary>
	/// Each part that AddPart creates is added here once; the velocity setters and Clear walk this
	/// list and skip entries that are destroyed, deleted or detached.
	/// </summary>
	public List<Part> parts = new List<Part>();

	/// <summary>
	/// Что бы GameManager не дёргал Vehicle
	/// </summary>
	public bool flyingOver = false;

	#region Свойства игрока
	/// <summary>
	/// These properties forward straight to Player, so Vehicle and Player read and write one shared
	/// set of motion values.
	/// </summary>
	public bool onGround
	{
		get { return player.onGround; }
		set { player.onGround = value; }
	}

	public float altitude
	{
		get { return player.altitude; }
		set { player.altitude = value; }
	}

	public float horizontalVelocity
	{
		get { return player.horizontalVelocity; }
		set { player.horizontalVelocity = value; }
	}

	public float verticalVelocity
	{
		get { return player.verticalVelocity; }
		set { player.verticalVelocity = value; }
	}
	#endregion
	#region Параметры для вылетов
	protected Vector3 p;
	private bool _boost = false;
	public bool slowdown = false;
	public float turbineStart = 0.0f;
	public float turbineReloadStart = 0.0f;
	public bool turbinework = false;
	public bool turbineReload = false;

	/// <summary>
	/// The lift currently added to motor.liftForce by the turbine. It is subtracted before each
	/// recompute and on shutdown, so liftForce never holds more than one turbine contribution.
	/// </summary>
	private float turbineForce = 0.0f;
	#endregion

	#region Логика игрока

	/// <summary>
	/// Uses full type names, the same key AddPart builds with typeof(T).ToString(). Calling this
	/// twice adds duplicate names, and LoadParam then still adds only one entry per name.
	/// </summary>
	public void ListDocParts()
	{
		allParts.Add(typeof (Body).ToString());
		allParts.Add(typeof (Head).ToString());
		allParts.Add(typeof (Cloak).ToString());
		allParts.Add(typeof (Hand1).ToString());
		allParts.Add(typeof (Hand2).ToString());
		allParts.Add(typeof (Hand3).ToString());
		allParts.Add(typeof (Frontal).ToString());
		allParts.Add(typeof (Smoke).ToString());
		allParts.Add(typeof (Frozen).ToString());
		allParts.Add(typeof (Shield).ToString());
	}

	/// <summary>
	/// Only drops the references to part roles; the parts themselves stay alive and stay in the
	/// parts list.
	/// </summary>
	public virtual void Set()
	{
		chassisSki = null;
		chassisPogo = null;
		chassisWheel = null;
		rotor = null;
		thrower = null;
		chassis = null;
		motor = null;
		main = null;
		vehi = null;
		turbineTrailF = null;
		turbineTrailB = null;
		turbineF = null;
		turbineB = null;
		wingF = null;
		wingB = null;
		tail = null;
		nose = null;
		box = null;
		ram = null;
		attractor = null;
		wn = null;
	}

	/// <summary>
	/// Does nothing if asset is already set. Otherwise it takes the asset cached on Player for this
	/// vehicle type; if there is none, it loads "Nodes/Player/&lt;runtime type name&gt;Parts" from
	/// Resources, or else builds an empty one in memory.
	/// </summary>
	public void LoadParam()
	{
		if (asset == null)
		{
			VehicleParam _asset = null;
			switch (player.vehicleType)
			{
				case Player.VehicleType.Gyro: _asset = player.gyroAsset; break;
				case Player.VehicleType.Orni: _asset = player.orniAsset; break;
				case Player.VehicleType.Hover: _asset = player.hoverAsset; break;
				case Player.VehicleType.Airplane: _asset = player.planeAsset; break;
				case Player.VehicleType.Rocket: _asset = player.rocketAsset; break;
			}

			// Only a newly loaded or built asset gets entries added for missing allParts names and
			// is cached back on Player. An asset already cached on Player is used as it is.
			if (_asset == null)
			{
				string docName = GetType() + "Parts";
				asset = Resources.Load("Nodes/Player/" + docName, typeof(VehicleParam)) as VehicleParam;
				if (asset == null)
				{
					asset = ScriptableObject.CreateInstance<VehicleParam>();

					// The path is used only to produce the asset name, which comes out equal to
					// docName; nothing here writes the asset to disk.
					string pathAux = "Assets/Resources/Nodes/Player/" + docName + ".asset";
					asset.name = System.IO.Path.GetFileNameWithoutExtension(pathAux);
					asset.partParam = new List<VehicleParam.Pair>();
				}

				foreach (string partName in allParts)
				{
				   VehicleParam.Pair pair = asset.partParam.Find(p => p.name == partName);
					if (pair == null)
					{
						asset.partParam.Add(new VehicleParam.Pair(partName, new Part.Param(), new Vehicle.Param()));
					}
				}

				switch (player.vehicleType)
				{
					case Player.VehicleType.Gyro: player.gyroAsset = asset; break;
					case Player.VehicleType.Orni: player.orniAsset = asset; break;
					case Player.VehicleType.Hover: player.hoverAsset = asset; break;
					case Player.VehicleType.Airplane: player.planeAsset = asset; break;
					case Player.VehicleType.Rocket: player.rocketAsset = asset; break;
				}
			}
			else
			{
				asset = _asset;
			}
		}
	}

	/// <summary>
	/// Reuses an existing part unless it is destroyed, deleted or detached. In that case the field
	/// is cleared and a new child GameObject is created under rest, with its settings looked up by
	/// type name.
	/// </summary>
	protected void AddPart<T>(ref T part, string name, MonoBehaviour rest) where T : Part
	{
		Transform tra = null;

		// Unity objects test false once destroyed, so this also covers parts whose GameObject was
		// removed by Clear.
		if (part)
		{
			if (part.deleted || part.detached)
				part = null;
		}

		if (!part)
		{
			GameObject go = new GameObject(name);
			tra = go.transform;
			tra.name = name;
			tra.parent = rest.transform;
			part = tra.gameObject.GetOrAddComponent<T>();
			part.rest = rest;
			part.vehicle = this;
			part.player = player;
			part.tag = "Player";
			part.gameObject.layer = 11;



			//загрузка параметров компонентов//добавляем модификаторы в парметры игрока
			string paramName = typeof(T).ToString();
			// The lookup key is the full type name of T, so an entry written by ListDocParts and
			// LoadParam matches here.
			VehicleParam.Pair pair = asset.partParam.Find(p => p.name == paramName);
			if (pair != null)
			{
				part.param = pair.param;
				part.modifier = pair.modifier;
				// AddModifier runs only for newly created parts, so a reused part does not apply
				// its modifier a second time.
				part.AddModifier();
			}
			else
			{
				// When no entry is found, the part is still registered and initialised below, but
				// without param or modifier from the asset.
				Debug.LogError("В ассете нет настроек для данной запчасти");
				Debug.DebugBreak();
			}
			parts.Add(part);
		}
		else
		{
			// A reused part is reparented and shown again but not added to parts a second time; it
			// should already be there.
			part.rest = rest;
			part.transform.parent = rest.transform;
			part.gameObject.active = true;
		}
		// Init runs in both branches, so each AddPart call reinitialises the part.
		part.Init();
	}

	/// <summary>
	/// Order matters: body must exist before head, cloak and hand2, which hang under it; hand1 then
	/// hangs under hand2 and hand3 under hand1.
	/// </summary>
	protected void AddDoc(MonoBehaviour rest)
	{
		AddPart(ref body, "Body", rest);
		AddPart(ref head, "Head", body);
		AddPart(ref cloak, "Cloak", body);
		AddPart(ref hand2, "Hand 2", body);
		AddPart(ref hand1, "Hand 1", hand2);
		AddPart(ref hand3, "Hand 3", hand1);
		AddPart(ref frontal, "Frontal", rest);
		// Frontal, smoke and frozen start hidden; shield is shown only while the player has armour
		// left.
		frontal.gameObject.active = false;
		AddPart(ref smoke, "Smoke", rest);
		smoke.gameObject.active = false;
		AddPart(ref frozen, "Frozen", rest);
		frozen.gameObject.active = false;
		AddPart(ref shield, "Shield", rest);
		shield.gameObject.active = player.armorCount > 0;

		body.angleForce = 0f;
		head.angleForce = 0f;

		// Resets the turbine timers and flags so a new build starts with the turbine neither
		// running nor reloading.
		turbineStart = 0f;
		turbineReloadStart = 0f;

		turbinework = false;
		turbineReload = false;
	}


	/// <summary>
	/// When cold, an upward speed is scaled by refMaxAltitude / refAltitude / coldDown, with
	/// coldDown 0 treated as 1. Example: 100 / 125 / 2 turns y = 10 into 4. Downward speeds pass
	/// through unchanged.
	/// </summary>
	public virtual void SetVerticalVelocity(float y)
	{
		if (player.cold)
		{
			if (y > 0)
			{
				y *= player.refMaxAltitude / player.refAltitude / (player.param.coldDown == 0 ? 1 : player.param.coldDown);
			}
		}

		// Player state is written first, then the y velocity of every live part rigidbody, so the
		// craft moves as one body.
		player.verticalVelocity = y;
		for (int i = 0; i < parts.Count; i++)
		{
			Part e = parts[i];
			if (e && !e.deleted && !e.detached && e.rigid)
			{
				Vector3 v = e.rigid.velocity;
				v.y = y;
				e.rigid.velocity = v;
			}
		}
	}

	/// <summary>
	/// Same cold scaling as SetVerticalVelocity, but the speed is added. By default only the vehi
	/// rigidbody is nudged, so vehi and its rigidbody must be set; pass onlyRest false to nudge
	/// every live part.
	/// </summary>
	public virtual void AddVerticalVelocity(float y, bool onlyRest = true)
	{
		if (player.cold)
		{
			if (y > 0)
			{
				y *= player.refMaxAltitude / player.refAltitude / (player.param.coldDown == 0 ? 1 : player.param.coldDown);
			}
		}

		player.verticalVelocity += y;

		if (onlyRest)
		{
			Vector3 v = vehi.rigid.velocity;
			v.y += y;
			vehi.rigid.velocity = v;
		}
		else
		{
			for (int i = 0; i < parts.Count; i++)
			{
				Part e = parts[i];
				if (e && !e.deleted && !e.detached && e.rigid)
				{
					Vector3 v = e.rigid.velocity;
					v.y += y;
					e.rigid.velocity = v;
				}
			}
		}
	}

	/// <summary>
	/// Turning boost off resets the head clip to 0 unless the player is cold or frozen or flies a
	/// rocket, and clears afterHalfRocket. The setter runs this even when boost was already false,
	/// so callers compare the values first.
	/// </summary>
	public bool boost
	{
		get
		{
			return _boost;
		}
		set
		{
			_boost = value;
			if (!_boost)
			{
				if (head && !player.cold && !player.frozen && player.vehicleType != Player.VehicleType.Rocket)
					head.clip = 0;

				if (player.afterHalfRocket)
					player.afterHalfRocket = false;
			}
		}
	}


	/// <summary>
	/// Also stores the new speed as prevVelo, which the drop limit at the end of VehicleLateUpdate
	/// compares against. Example: with maxVelocity 20, x = 25 turns boost on.
	/// </summary>
	public virtual void SetHorizontalVelocity(float x)
	{
		player.horizontalVelocity = x;
		player.prevVelo = player.horizontalVelocity;
		bool overSpeed = player.horizontalVelocity > param.maxVelocity;

		// Writes only on change, so the boost setter's side effects do not fire every call.
		if (overSpeed != boost)
		{
			boost = overSpeed;
		}

		bool slow = player.horizontalVelocity < param.minVelocity;

		if (slow != slowdown)
		{
			slowdown = slow;
		}

		for (int i = 0; i < parts.Count; i++)
		{
			Part e = parts[i];
			if (e && !e.deleted && !e.detached && e.rigid)
			{
				Vector3 v = e.rigid.velocity;
				v.x = x;
				e.rigid.velocity = v;
			}
		}
	}

	/// <summary>
	/// Unlike SetHorizontalVelocity, this leaves prevVelo alone. Boost and slowdown are recomputed
	/// from the new total speed.
	/// </summary>
	public virtual void AddHorizontalVelocity(float x)
	{
		player.horizontalVelocity += x;
		bool overSpeed = player.horizontalVelocity > param.maxVelocity;
		if (overSpeed != boost)
		{
			boost = overSpeed;
		}

		bool slow = player.horizontalVelocity < param.minVelocity;

		if (slow != slowdown)
		{
			slowdown = slow;
		}

		for (int i = 0; i < parts.Count; i++)
		{
			Part e = parts[i];
			if (e && !e.deleted && !e.detached && e.rigid)
			{
				Vector3 v = e.rigid.velocity;
				v.x += x;
				e.rigid.velocity = v;
			}
		}
	}


	/// <summary>
	/// Очищает старовый игрока
	/// </summary>
	public void Clear()
	{
		// Marks a part deleted if its reference still tests true after the destroy call. Anyone
		// still holding the reference, such as a role field that AddPart later checks, then sees
		// it as gone. Role fields are not cleared here.
		foreach (Part i in parts)
		{
			if (i)
				i.gameObject.DestroyGameObject();

			if (i)
				i.deleted = true;
		}
		parts.Clear();
	}
	#endregion
	#region VehicleLateUpdate


	/// <summary>
	/// Copies the vehi rigidbody velocity into Player and tilts the craft by atan(vy / vx) in
	/// degrees. Below vx = 1 the angle is 0, which avoids dividing by near-zero speeds. Example: vx
	/// = vy = 10 gives 45, so Rocket 45, Airplane 50, Hover 22.5, Orni 15; Gyro has no case and
	/// keeps its rotation.
	/// </summary>
	public virtual void VehicleLateUpdate()
	{
		player.prevVelo = horizontalVelocity;
		horizontalVelocity = vehi.rigid.velocity.x;
		verticalVelocity = vehi.rigid.velocity.y;
		float angle = horizontalVelocity < 1f ? 0f : Mathf.Atan(verticalVelocity / horizontalVelocity) / Mathf.PI * 180f;
		switch (player.vehicleType)
		{
			case Player.VehicleType.Rocket: transform.rotation = Quaternion.Euler(0f, 0f, angle); break;
			case Player.VehicleType.Airplane: transform.rotation = Quaternion.Euler(0f, 0f, angle + 5f); break;
			case Player.VehicleType.Hover: transform.rotation = Quaternion.Euler(0f, 0f, angle / 2f); break;
			case Player.VehicleType.Orni: transform.rotation = Quaternion.Euler(0f, 0f, angle / 3f); break;
		}

		// After a win only the tilt above is applied.
		if (player.win)
			return;

		if (!player.paused && !player.win)
		{
			// Altitude states are checked only once 2.7 s have passed since player.skyfall. Above
			// refMaxAltitude the player first turns cold, then frozen once coldTime has passed
			// since coldStart; falling back below clears cold but not frozen. Half-rocket flight
			// is exempt.
			if (Time.time - player.skyfall > 2.7f)
			{
			    player.skyjump = false;
				if (player.refAltitude > player.refMaxAltitude)
				{
					if (!player.halfRocket)
					{
						if (!player.cold && !player.frozen)
						{
							player.cold = true;
						}
						else if (Time.time - player.coldStart > player.param.coldTime && !player.frozen)
						{
							player.cold = false;//чтоб при ментозе не было всяких выделенных
							player.frozen = true;
						}
					}
				}
				else if (player.cold)
				{
					player.cold = false;
				}
			}

			// Reload ends after turbineReloadTime. The front turbine's collider and both turbine
			// animations come back; turbineB is dereferenced whenever turbineF is set, so the two
			// must be assigned together.
			if (turbineReload && (Time.time - turbineReloadStart) >= param.turbineReloadTime)
			{
				turbineReload = false;
				if (turbineF != null)
				{
					if (turbineF.sphereCollider != null)
						turbineF.sphereCollider.enabled = true;
					
					if (turbineF.anim != null)
						turbineF.anim.Resume();
					if (turbineB.anim != null)
						turbineB.anim.Resume();
				}
			}

			// The turbine starts when the craft is below turbineMinAltitude and the turbine is
			// neither running nor reloading.
			if (altitude < param.turbineMinAltitude && !turbinework && !turbineReload && !player.win && !player.frozen)
			{

				turbinework = true;
				turbineStart = Time.time;

				if (turbineTrailF != null)
					turbineTrailF.gameObject.active = true;

				if (turbineTrailB != null)
					turbineTrailB.gameObject.active = true;
			}

			if (turbinework && !turbineReload)
			{
				// Runs for at most turbineTime, or until the craft climbs above
				// turbineMaxAltitude. Its lift is then removed and the reload timer starts.
				if ((Time.time - turbineStart) > param.turbineTime || (altitude > param.turbineMaxAltitude))
				{
					turbineReload = true;
					turbineReloadStart = Time.time;
					turbinework = false;

					motor.liftForce -= turbineForce;
					turbineForce = 0f;

					if (turbineTrailF != null)
						turbineTrailF.gameObject.active = false;

					if (turbineTrailB != null)
						turbineTrailB.gameObject.active = false;

					if (turbineF != null)
					{
						if (turbineF.sphereCollider != null)
							turbineF.sphereCollider.enabled = false;

						if (turbineF.anim != null)
							turbineF.anim.Pause();
						if (turbineB.anim != null)
							turbineB.anim.Pause();
					}
				}
			}

			if (turbinework)
			{
				// The zero check avoids dividing by turbineMinAltitude. Lift grows as altitude
				// falls. Example: minimum 10, altitude 4, turbineForce 50 gives (1 - 0.4) * 50 =
				// 30.
				if (param.turbineMinAltitude != 0)
				{
					if (altitude < param.turbineMinAltitude)
					{
						motor.liftForce -= turbineForce;
						turbineForce = (1f - (altitude / param.turbineMinAltitude)) * param.turbineForce;
						motor.liftForce += turbineForce;
					}
				}
			}
			if (player.halfRocket)
			{
				SetHorizontalVelocity(player.halfRocketSpeed);
				
				// Steers toward 20 units below refMaxAltitude, at half the remaining gap per
				// frame. Example: refMax 100, refAltitude 60 gives a gap of 20 and a vertical
				// speed of 10.
				float altitudeGap = player.refMaxAltitude - 20f - player.refAltitude;
                
				SetVerticalVelocity(altitudeGap * 0.5f);
			}
			else
			{
				if (!player.tumbling)
				{
					// Over max speed: with boost on, speed drops by a fixed step per late update
					// until it is at or below max; without boost, it snaps straight to max.
					if (horizontalVelocity > param.maxVelocity)
					{
						if (boost)
						{
							AddHorizontalVelocity(-(player.afterHalfRocket ? player.param.halfRocketSlow : player.pepperSlow));
							if (horizontalVelocity <= param.maxVelocity)
								boost = false;
						}
						else
						{
							AddHorizontalVelocity(param.maxVelocity - horizontalVelocity);
						}
					}
					// Under min speed: while slowing down, a negative run force is cleared and
					// speed rises by slowdownSpeedup per late update; otherwise it snaps straight
					// to min.
					if (horizontalVelocity < param.minVelocity)
					{
						if (slowdown)
						{
							if (motor.runForce < 0f)
								motor.runForce = 0f;
							AddHorizontalVelocity(player.param.slowdownSpeedup);
							if (horizontalVelocity >= param.minVelocity)
								slowdown = false;
						}
						else
						{
							AddHorizontalVelocity(param.minVelocity - horizontalVelocity);
						}
					}
				}
				// Horizontal speed never stays below 1, even while tumbling; this matches the
				// angle guard above.
				if (horizontalVelocity < 1f)
				{
					AddHorizontalVelocity(1f - horizontalVelocity);
				}
			}
		}
		// Runs even while paused. For any chassis but the pogo, speed may drop by at most 0.3 per
		// frame. Example: prevVelo 10 and rigidbody x 9.5 gives a drop of 0.5, so speed is set to
		// 9.7.
		if (chassis && chassis != chassisPogo)
		{
			if (vehi.rigid.velocity.x - player.prevVelo < -0.3f)
			{
				SetHorizontalVelocity(player.prevVelo - 0.3f);
			}
		}
	}

	#endregion


	#region Столкновения

	/// <summary>
	/// Reacts to touching Ground when the player is not immortal and the turbine is not running,
	/// and to any collision after a win.
	/// </summary>
	public void Crash(Collision collision)
	{
		Ground ground = collision.gameObject.GetComponent<Ground>();
		if ((ground != null && !player.immortal && !turbinework) || player.win)
		{
			// A low craft with the turbine available starts the turbine instead of playing crash
			// effects; this path is skipped after a win.
			if (!player.frozen && altitude < param.turbineMinAltitude && !turbinework && !turbineReload && !player.win)
			{

				turbinework = true;
				turbineStart = Time.time;

				if (turbineTrailF != null)
					turbineTrailF.gameObject.active = true;

				if (turbineTrailB != null)
					turbineTrailB.gameObject.active = true;
				return;
			}
			// After a win the water branch is skipped, so ground crash effects play even on water
			// stages. Stage types without a case fall back to the sand sound.
			if (player.stageType == StageType.Water && !player.win)
			{
				player.PlaySurfaceCrash(Player.waterCrashes);
				player.PlayClipOnce(Player.soundData.water, Player.soundData.waterVolume);
			}
			else
			{
				player.PlaySurfaceCrash(Player.groundCrashes);
				switch (player.stageType)
				{
					case StageType.Ice:
						player.PlayClipOnce(Player.soundData.ice, Player.soundData.iceVolume);
						break;
					case StageType.Ground:
					{
						player.PlayClipOnce(Player.soundData.grass, Player.soundData.grassVolume);
						break;
					}
					case StageType.Sand:
					{
						player.PlayClipOnce(Player.soundData.sand, Player.soundData.sandVolume);
						break;
					}
					case StageType.Rock: {
						player.PlayClipOnce(Player.soundData.stonesurf, Player.soundData.stonesurfVolume);
						break;
					}
					default:
						player.PlayClipOnce(Player.soundData.sand, Player.soundData.sandVolume);
						break;
				}
			}
		}
	}
	#endregion



	#region оборудование пересмотра


	/// <summary>
	/// In the base class Loose and Fix do nothing and report false; derived vehicles override them.
	/// </summary>
	public virtual bool Loose()
	{
		return false;
	}
	/// <summary>
	/// используется для staff
	/// </summary>
	public virtual bool Fix()
	{
		return false;
	}
	#endregion
	#region TopTouch
	/// <summary>
	/// This and the three touch hooks below are empty in the base class; derived vehicles override
	/// them to react to touch timing passed in by the caller.
	/// </summary>
	public virtual void Touch(float prevTouchDelta)
	{
		// signal from GameManager
	}


	public virtual void Touched(float prevTouchDelta, float thisTouchLen)
	{
		// signal from GameManager
	}


	public virtual void Untouch(float prevTouchDelta, float thisTouchLen)
	{
		// signal from GameManager
	}


	public virtual void Untouched(float prevTouchDelta, float freeFlyTime)
	{
		// signal from GameManager
	}


	/// <summary>
	/// меняет внешность игрока из условий
	/// </summary>
	public virtual bool SwitchUpgrade()
	{
		// The base class never changes appearance and reports false.
		return false;
	}
	#endregion

	/// <summary>
	/// Empty in the base class; derived vehicles override it.
	/// </summary>
	public virtual void FlyOver()
	{
		//signal from GameManager
	}
}
