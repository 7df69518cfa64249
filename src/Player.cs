/*
 * Runs the player character in a Unity scene: it owns the active vehicle, keeps one cached vehicle
 * component per VehicleType, turns touch input into a queue of press, hold and release states, and
 * tracks energy, altitude, ground contact, distance and status flags such as tumbling, frozen,
 * cold, dying, died and win. Each status property setter reconfigures the vehicle's physics,
 * animations and sounds when it is assigned. Static CacheData entries load effect and trail
 * prefabs on first use, park them under a shared effects transform and are reused by toggling them
 * on and off. Awake loads parameters and subscribes to Game events, Init builds every vehicle and
 * spends owned boosts, and StartPlayer resets per-run state. After that, PlayerUpdate queues input
 * each frame, and PlayerFixedUpdate drains the queue, refreshes altitude, updates trails and
 * raises Game events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Stone;

public class Player : MonoBehaviour {

	/// <summary>
	/// Set back to true by StartPlayer and when demo mode is switched off; switching demo mode on
	/// clears it.
	/// </summary>
	public bool loadFromShop = true;

    /// <summary>
    /// Shared by every Player instance and filled by LoadSoundData. It must be loaded before any
    /// Play method runs, because those methods read clips and volumes from it.
    /// </summary>
    public static SoundData soundData;
    /// <summary>
    /// Each audio source is added to this GameObject on the first call that needs it: one for
    /// one-shot clips, one for the vehicle engine loop and one for the ground-contact loop.
    /// </summary>
    private AudioSource audioSourcePlayOnce;
    private AudioSource audioSourceVehicleEmbient;
    private AudioSource audioSourceVehicleGroundSound;

	public StageType stageType;
	/// <summary>
	/// Horizontal distance from startDistance, recomputed on each fixed step.
	/// </summary>
	public float distanceTraveled;
	/// <summary>
	/// The previous step's distance, so that only the whole-unit increase since the last step is
	/// reported.
	/// </summary>
	private float prevDistance;

	/// <summary>
	/// The starting value is replaced in Awake by maxEnergy. Writes normally go through the energy
	/// property so that clamping and events apply; StartPlayer is an exception.
	/// </summary>
	private float _energy = 100f;
	/// <summary>
	/// The energy-to-maxEnergy ratio, recomputed on every energy write and sent with the
	/// change-energy event.
	/// </summary>
	internal float energyCoef;
	
	/// <summary>
	/// Height above the ground sample. RefreshAltitude forces it to 0 while on the ground or when
	/// the player is below the ground point.
	/// </summary>
	public float altitude = 10f;
	/// <summary>
	/// The same height without the clamp to zero, so it can be negative when the player is below
	/// the ground point.
	/// </summary>
	public float playerAltitude;
	public float groundY;
	public Vector3 normal;
	/// <summary>
	/// Ground slope in degrees, from the secant between the current ground sample and an older one
	/// (see RefreshAltitude). setSurfaceTrail uses it to rotate the surface trail.
	/// </summary>
	public float groundAngle;
	public float horizontalVelocity;
	public float verticalVelocity;
	public float prevVelo;
	public float gameOverY;
	const string trailPath = "Trails/Trail_0";
	public bool linkedCamera;
	private bool _onGround;
	public List<string> gyroAllParts = null;
	public List<string> orniAllParts = null;
	public List<string> hoverAllParts = null;
	public List<string> planeAllParts = null;
	public List<string> rocketAllParts = null;
	public VehicleParam gyroAsset;
	public VehicleParam orniAsset;
	public VehicleParam hoverAsset;
	public VehicleParam planeAsset;
	public VehicleParam rocketAsset;
	public Vehicle vehicle;
	/// <summary>
	/// Indexed by (int)VehicleType. There are eight slots, None through Gyro, so each type keeps at
	/// most one cached Vehicle component that is reused on later switches.
	/// </summary>
	public Vehicle[] vehicles = new Vehicle[8];
	public float startDistance;
	/// <summary>
	/// While true, PlayerUpdate and PlayerFixedUpdate do nothing. StartPlayer clears it, Suspend
	/// toggles it, and GameOver sets it.
	/// </summary>
	public bool paused = true;
	/// <summary>
	/// Makes GameOver act once per player lifetime; nothing shown resets it.
	/// </summary>
	bool gameOvered;
	/// <summary>
	/// Whether any finger was down on the previous frame. PlayerUpdate compares it with
	/// Input.touchCount to detect press and release edges, and several fingers count as one touch.
	/// </summary>
	private bool _touched;
	/// <summary>
	/// Time.time of the most recent Touch() call. The touch-duration and gap values below, and the
	/// jump timing gates, are measured from it.
	/// </summary>
	public float lastTouch;
	/// <summary>
	/// The idle time between the end of the previous touch and the start of this one, passed to the
	/// vehicle on touch and hold.
	/// </summary>
	public float prevTouchDelta;
	/// <summary>
	/// Length of the last completed touch, stored by Untouch and used to compute the next gap.
	/// </summary>
	public float thisTouchLen;
	private bool _immortal;
	private Vector3 _viewPortPosition;
	public float prevAltitude;
	private bool prevOnGround;
	/// <summary>
	/// Time at which the player last left the ground. It keeps being set to the current time while
	/// grounded, so Time.time - riseTime is the time spent airborne.
	/// </summary>
	public float riseTime;
	bool _cold;
	private bool _died;
	public bool dying;
	private bool _tumbling;
	/// <summary>
	/// Counts taps while tumbling or frozen. Reaching the threshold in PlayerFixedUpdate frees the
	/// player, and LosePremiumVehicle preloads a starting count.
	/// </summary>
	private int _tapsForFreedom;
	/// <summary>
	/// The two gates keep the vehicle's press at least jumpTimeMin long and end it after
	/// forceOnJumpTime. True means the gate is idle and ready for a new press.
	/// </summary>
	private bool touchMinTimeReached;
	private bool touchMaxTimeReached;
	/// <summary>
	/// touch is the press edge, touched means held, untouch is the release edge and untouched means
	/// idle.
	/// </summary>
	public enum InputState {touch, touched, untouch, untouched}
	public InputState inputState = InputState.untouched;
	public InputState prevInputState = InputState.untouched;
	/// <summary>
	/// Written once per rendered frame by PlayerUpdate and emptied on each PlayerFixedUpdate, so
	/// press and release edges are not lost when the frame rate and the physics rate differ.
	/// </summary>
	private Queue<InputState> input = new Queue<InputState>();
	public bool showAllParts;
	public PlayerParam param;
		
	/// <summary>
	/// Set only by CalcMaxEnergy. The energy setter clamps to this value.
	/// </summary>
	private float _maxEnergy;
	
	// half rocket
	float halfRocketStart;
	/// <summary>
	/// How long the half-rocket lasts, in seconds, measured from halfRocketStart; both are set in
	/// _SetHalfRocket.
	/// </summary>
	float halfRocketTime;
	public float halfRocketSpeed;
	/// <summary>
	/// While either flag is set, GetChanceOfDestroyObject returns 1. afterHalfRocket is raised when
	/// the half-rocket expires and is not cleared by any code shown here.
	/// </summary>
	public bool halfRocket;
	public bool afterHalfRocket;

	/// <summary>
	/// Chosen in _setVehicle. RefreshAltitude uses it to decide how far the player may sink below
	/// the ground point before being pushed back up.
	/// </summary>
	public bool rigidGround;

	/// <summary>
	/// A handle to one reusable effect prefab. It is empty until ActivateConstantGameObject
	/// instantiates the prefab and caches its transform, particle emitters, tk2d sprites and
	/// optional TimedParticlesDisable component.
	/// </summary>
	internal sealed class CacheData
	{
        /// <summary>
        /// Used both as the path under Resources/Prefabs/Effects/ and as the name given to the
        /// spawned GameObject.
        /// </summary>
        public readonly string Name;
        public GameObject GameObject;
        public Transform transform;
        public ParticleEmitter[] emitters;
        public tk2dAnimatedSprite[] animations;
        public TimedParticlesDisable TimedParticlesDisable;

        public CacheData(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Goes through Util's safe variant, so DisableConstantEffects can call this on entries
        /// whose prefab was never loaded.
        /// </summary>
        public void SetActive(bool value)
        {
            Util.SetActiveRecursivelySafe(GameObject, value);
        }

        /// <summary>
        /// Turns off any TimedParticlesDisable component before restarting emission and activating
        /// the whole hierarchy, so that component is no longer enabled once the effect is shown
        /// again.
        /// </summary>
        public void Enable()
        {
            if (this.TimedParticlesDisable)
                this.TimedParticlesDisable.enabled = false;
            Util.SetEmitForEmmiters(emitters, true, true);
            GameObject.SetActiveRecursively(true);
        }

        /// <summary>
        /// With a TimedParticlesDisable component, the object stays active, that component is
        /// enabled and emission stops. Without one, the whole hierarchy is deactivated at once.
        /// </summary>
        public void Disable()
        {
            if (this.TimedParticlesDisable)
            {
                this.TimedParticlesDisable.enabled = true;
                Util.SetEmitForEmmiters(emitters, false, false);
            }
            else
                GameObject.SetActiveRecursively(false);
        }
	}
	// effects

	internal static readonly CacheData crushEffectInAirWithLoseVehicle = new CacheData("Bangs/Bang_Apparat_birds"),
											crushEffectInAirWithoutLoseVehicle = new CacheData("Bangs/Bang_Giro_birds"),
											crushEffectAtGroundWithLoseVehicle = new CacheData("Bangs/Bang_Apparat_obstacle"),
											crushEffectAtGroundWithoutLoseVehicle = new CacheData("Bangs/Bang_Giro_obstacle"),
									crushEffectIceBang = new CacheData("Bangs/Bang_Ice"),
									crushEffectIceBangSmall = new CacheData("Bangs/Bang_Ice_small"),
									crushEffectClusterBonus = new CacheData("Bangs/Bang_Claster"),
									crushEffectIceTrailBang = new CacheData("Bangs/Bang_IceTrail"),
									crushEffectCloudBang = new CacheData("Bangs/Bang_Cloud"),
									crushEffectBangMedicine = new CacheData("Bangs/Bang_Medicine");

	/// <summary>
	/// Indexed by (int)CrushSize, so the Small, Meduim, Big order here must match that enum.
	/// </summary>
	internal static CacheData[] waterCrashes = new CacheData[]{ 
											new CacheData("WaterCrashSmall"), 
										  	new CacheData("WaterCrashMid"), 
									  		new CacheData("WaterCrashBig") };

	internal static CacheData[] groundCrashes = new CacheData[]{
											new CacheData("GroundCrashSmall"), 
										  	new CacheData("GroundCrashMid"), 
									  		new CacheData("GroundCrashBig") };
	/// <summary>
	/// On the first call, loads Prefabs/Effects/&lt;Name&gt;, instantiates it, caches its
	/// components and parents it under Game._effectsCacheTransform; it returns null if no prefab
	/// exists at that path. Later calls only set the activation, and a deactivation also reparents
	/// the object back to the cache, undoing any parenting to the player done by the trail code.
	/// </summary>
	internal static GameObject ActivateConstantGameObject(CacheData resource, bool activate = true)
	{
		GameObject go = resource.GameObject;
		
		if(!resource.GameObject) 
		{
			// For example, crushEffectIceBang loads "Prefabs/Effects/Bangs/Bang_Ice".
			GameObject prefab = (GameObject)Resources.Load("Prefabs/Effects/" + resource.Name);
			if(prefab) {
				go = (GameObject)Instantiate(prefab);
				resource.transform = go.transform;
				resource.animations = go.GetComponentsInChildren<tk2dAnimatedSprite>();
				resource.emitters = go.GetComponentsInChildren<ParticleEmitter>();
				resource.TimedParticlesDisable = go.GetComponent<TimedParticlesDisable>();
				go.name = resource.Name;
				
				resource.GameObject = go;
				resource.transform.parent = Game._effectsCacheTransform;
				// Instantiate returns an active object, so it only needs switching off when
				// precaching.
				if (!activate)
					go.SetActiveRecursively(activate);
			}
			else return null;
		} else {
			resource.GameObject.SetActiveRecursively(activate);
			if (!activate)
				resource.transform.parent = Game._effectsCacheTransform;
		}

		return resource.GameObject;
	}

	/// <summary>
	/// Instantiates the persistent trails and bang effects in an inactive state before play. It
	/// also grabs the boost components and records the boost trail's base widths, which _setTrail
	/// scales later, so it must run before the first trail update. Ground trails and crash effects
	/// are not loaded here; they load on first use.
	/// </summary>
	internal static void PrecachePlayerCrushEffects()
	{
		for (int i = 0; i < airTrails.Length; i++)
		{
			ActivateConstantGameObject(airTrails[i],false);
		}
		
		ActivateConstantGameObject(_cosmosTrailCache, false);
		GameObject forwardObj = ActivateConstantGameObject(_forwardBoostCache, false);
		_forwardBoostEffect = forwardObj.GetComponent<ForwardBoostEffect>();
		GameObject boostObj = ActivateConstantGameObject(_boostTrailCache, false);
		_boostTrail = boostObj.GetComponent<TrailRenderer>();
		// Index 0 holds the prefab's start width and index 1 its end width. They are kept so each
		// boost frame can scale from the original values rather than from the last scaled width.
		_trailWidths[0] = _boostTrail.startWidth;
		_trailWidths[1] = _boostTrail.endWidth;
		
		
		ActivateConstantGameObject(crushEffectInAirWithLoseVehicle, false);
		ActivateConstantGameObject(crushEffectInAirWithoutLoseVehicle, false);
		
		ActivateConstantGameObject(crushEffectAtGroundWithLoseVehicle, false);
		ActivateConstantGameObject(crushEffectAtGroundWithoutLoseVehicle, false);
		
		ActivateConstantGameObject(crushEffectIceBang, false);
		ActivateConstantGameObject(crushEffectIceBangSmall, false);
		
		ActivateConstantGameObject(crushEffectClusterBonus, false);
		
		ActivateConstantGameObject(crushEffectIceTrailBang, false);
		
		ActivateConstantGameObject(crushEffectCloudBang, false);
		
		ActivateConstantGameObject(crushEffectBangMedicine, false);
	}
	
	/// <summary>
	/// Hides every bang and crash effect. Trails are left alone because their state is managed by
	/// _setTrail and setSurfaceTrail.
	/// </summary>
	internal static void DisableConstantEffects()
	{
		crushEffectAtGroundWithLoseVehicle.SetActive(false);
		crushEffectAtGroundWithoutLoseVehicle.SetActive(false);
		crushEffectInAirWithLoseVehicle.SetActive(false);
		crushEffectInAirWithoutLoseVehicle.SetActive(false);
		
		crushEffectIceBang.SetActive(false);
		crushEffectIceBangSmall.SetActive(false);
		
		crushEffectClusterBonus.SetActive(false);
		
		crushEffectIceTrailBang.SetActive(false);
		
		crushEffectCloudBang.SetActive(false);
		
		crushEffectBangMedicine.SetActive(false);
		
		foreach (CacheData data in waterCrashes)
		{
			data.SetActive(false);
		}
		
		foreach (CacheData data in groundCrashes)
		{
			data.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// The string and int concatenation gives the names "Trails/Trail_01" to "Trails/Trail_04".
	/// Entry i is air-trail level i+1, which _setTrail relies on when it indexes with newTrail - 1.
	/// </summary>
	internal static readonly CacheData[] airTrails = new CacheData[]{
											new CacheData("Trails/Trail_0" + 1),
											new CacheData("Trails/Trail_0" + 2),
											new CacheData("Trails/Trail_0" + 3),
											new CacheData("Trails/Trail_0" + 4) };

	/// <summary>
	/// Indexed by (int)stageType in addSurfaceTrail, so the order must follow the StageType values.
	/// </summary>
	internal static readonly CacheData[] groundTrails = new CacheData[]{
											new CacheData("Trails/Tropic_trail"),
											new CacheData("Trails/Desert_trail"),
											new CacheData("Trails/Sea_trail"),
											new CacheData("Trails/Ice_trail"),
											new CacheData("Trails/Mount_trail") };

	private static readonly CacheData _cosmosTrailCache = new CacheData("Trails/Cosmos_trail");
	private static readonly CacheData _boostTrailCache = new CacheData("Trails/BoostTrail_1");
	private static readonly CacheData _forwardBoostCache = new CacheData("Trails/ForwardBoostEffect_1");
	/// <summary>
	/// prevStage and prevLanding hold the values from the previous setSurfaceTrail call, so stage
	/// changes and landing changes are acted on once as edges.
	/// </summary>
	private StageType prevStage;
	private CacheData groundTrail;
	private bool prevLanding;
	/// <summary>
	/// landing stays true for a short time after leaving the ground (0.3 s, or 0.2 s for a Gyro on
	/// Rock), so small hops do not stop and restart the surface trail and ground sound.
	/// </summary>
	public bool landing;
	public float landingTime;

	/// <summary>
	/// Where the surface trail was put when the current landing began. For a Gyro on Rock the trail
	/// is held at this point instead of following the player.
	/// </summary>
	private Vector3 pufPos;
	private static readonly float[] _trailWidths = new float[8];
	
	/// <summary>
	/// Picks the trail for the current stage, activates it and puts it half a unit behind the
	/// player at ground height.
	/// </summary>
	private void addSurfaceTrail()
	{
		groundTrail = groundTrails[(int)stageType];
		ActivateConstantGameObject(groundTrail);
		
		groundTrail.GameObject.transform.position = new Vector3(transform.position.x - 0.5f, groundY, 0f);
	}

	/// <summary>
	/// Runs the landing state machine. Tumbling clears landing, touching the ground sets it, and a
	/// change in ground contact restarts the airborne timer. Trace at 0.02 s steps: the player
	/// leaves the ground, the timer resets, and 16 steps later it reaches 0.32 &gt; 0.3, so landing
	/// ends and the trail stops.
	/// </summary>
	private void setSurfaceTrail()
	{
		if(tumbling) 
		{
			landing = false;
			landingTime = 0f;
		}
		else if(onGround && !landing)
		{
			landing = true;
		}
		else if(prevOnGround != onGround)
		{
			landingTime = 0f;
		}
		else if(!onGround)
		{
			landingTime += Time.deltaTime;
			float timeLanding = stageType == StageType.Rock && vehicleType == VehicleType.Gyro ? 0.2f : 0.3f;
			if(landingTime > timeLanding)
			{
				landing = false;
			}
		}
		
		// A landing edge starts or stops the trail's emission and the ground sound. The trail
		// object is created lazily the first time the player lands.
		if(prevLanding != landing)
		{
			if(landing)
			{
				if(groundTrail == null)
				{
					addSurfaceTrail();
				}
				Util.SetEmitForEmmiters(groundTrail.emitters, true, false);
				groundTrail.GameObject.transform.position = new Vector3(transform.position.x - 0.5f, groundY, 0f);
				PlayCurrentVehicleGroundSound();
				pufPos = groundTrail.GameObject.transform.position;
			}
			else //have to disconnect from stage
			{
				if(groundTrail != null) 
				{
					Util.SetEmitForEmmiters(groundTrail.emitters, false, false);
					StopVehicleGroundSound();
				}
			}
		}
		else if(prevStage != stageType)
		{
			// The stage changed while landing stayed the same. The old stage's trail is switched
			// off and the new stage's trail is loaded, emitting only if currently landing.
			if(groundTrail != null)
			{
				groundTrail.GameObject.SetActiveRecursively(false);
				groundTrail = null;
			}
			addSurfaceTrail();
			if(landing) 
			{
				Util.SetEmitForEmmiters(groundTrail.emitters, true, true);
				PlayCurrentVehicleGroundSound();
			}
			else
			{
				Util.SetEmitForEmmiters(groundTrail.emitters, false, false);
			}
		}

		// Both values must be stored after the branches above, so the next call compares against
		// this step's results.
		prevLanding = landing;
		prevStage = stageType;
		
		if(groundTrail != null && landing)
		{
			// Slopes outside ±180 degrees fall back to an unrotated trail.
			Quaternion angle = (groundAngle < -180f || groundAngle > 180f) ? Quaternion.identity :
								Quaternion.Euler(0f, 0f, groundAngle); 
			groundTrail.GameObject.transform.rotation = angle;
			// For a Gyro on Rock the trail is pinned at the landing point; otherwise it follows
			// the player every step.
			if (stageType == StageType.Rock && vehicleType == Player.VehicleType.Gyro) 
			{
				groundTrail.GameObject.transform.position = pufPos;
			}
			else
			{
				groundTrail.GameObject.transform.position = new Vector3(transform.position.x - 0.5f, groundY, 0f);
			}
		}
	}
	
	internal float BoostCoef;
	private CacheData trail;
	/// <summary>
	/// The current air-trail level. 0 means none, and 1 to 4 select airTrails[level - 1].
	/// </summary>
	private int _trail;
	private static TrailRenderer _boostTrail;
	private static bool _showBoostTrail;
	private static ForwardBoostEffect _forwardBoostEffect;
	/// <summary>
	/// Swaps the air trail only when the level changes, parenting the new one to the player at its
	/// origin. It then drives the boost visuals every call: they are switched on once while
	/// vehicle.boost holds and scaled by how far speed exceeds maxVelocity. For example, with
	/// maxVelocity 40, speed 55 and speedOverflow 30, percents is 15/30 = 0.5, so both trail widths
	/// are halved.
	/// </summary>
	private void _setTrail(int newTrail)
	{
		if (newTrail != _trail)
		{
			if (trail != null)
			{
				trail.Disable();
				trail = null;
			}
			
            _trail = newTrail;
			if(newTrail >= 1 && newTrail <= 4)
			{
				trail = airTrails[newTrail - 1];
                trail.transform.parent = transform;
                trail.transform.localPosition = Vector3.zero;
				trail.Enable();
			}
		}

		if(vehicle.boost)
		{
			if(!_showBoostTrail)
			{
				_showBoostTrail = true;
				_boostTrailCache.transform.parent = transform;
				_boostTrailCache.transform.localPosition = Vector3.zero;
				_boostTrailCache.Enable();
				_forwardBoostCache.transform.parent = transform;
				_forwardBoostCache.transform.localPosition = Vector3.zero;
				_forwardBoostCache.Enable();
			}
			
			float excess = horizontalVelocity - vehicle.param.maxVelocity;
			
			// Capped at 1, so speed more than speedOverflow above the limit shows the full-size
			// effect.
			float percents = Mathf.Min(excess / _forwardBoostEffect.speedOverflow, 1f);
			
			_forwardBoostEffect.UpdateEffect(percents);
			_boostTrail.startWidth = _trailWidths[0] * percents;
			_boostTrail.endWidth = _trailWidths[1] * percents;
		}
		else
		{
			if(_showBoostTrail)
			{
				_boostTrailCache.Disable();
				_forwardBoostCache.Disable();
				_showBoostTrail = false;
			}
				
		}
	}

	/// <summary>
	/// Picks the highest speed threshold reached, checking from level 4 down, so the thresholds are
	/// expected to rise with the level. With thresholds 20/30/40/50 and speed 35, level 2 is used.
	/// A rocket never shows an air trail.
	/// </summary>
	private void _updateTrail() {
		if(vehicleType == VehicleType.Rocket)
		{
			_setTrail(0);
		}
		else if (horizontalVelocity >= param.trail4Speed)
			_setTrail(4);
		else if(horizontalVelocity >= param.trail3Speed)
			_setTrail(3);
		else if(horizontalVelocity >= param.trail2Speed)
			_setTrail(2);
		else if(horizontalVelocity >= param.trail1Speed)
			_setTrail(1);
		else _setTrail(0);
		
		// The surface trail is updated on every fixed step, whatever the air trail level.
		setSurfaceTrail();
	}

	/// <summary>
	/// Places the crash at the last ground intersection found by RefreshAltitude and plays its root
	/// sprite animation. A null crash object is ignored.
	/// </summary>
	internal void SpawnCrash(GameObject crash)
	{

		if (crash)
		{
			crash.transform.position = intersection;
			tk2dAnimatedSprite animSprite = crash.GetComponent<tk2dAnimatedSprite>();
			if(animSprite) animSprite.Play();
		}
	}
	
	/// <summary>
	/// Always uses the medium ground crash. The position is applied after SpawnCrash, so it
	/// overrides the ground intersection.
	/// </summary>
	internal void SpawnGroundCrash(Vector3 position)
	{
		GameObject crash = ActivateConstantGameObject(groundCrashes[(int)CrushSize.Meduim]);
	
		SpawnCrash(crash);
		crash.transform.position = position;
	}
	
	/// <summary>
	/// The integer values index waterCrashes and groundCrashes.
	/// </summary>
	public enum CrushSize { Small, Meduim, Big };
	/// <summary>
	/// Bounces first, then picks the crash by state. A win, or a crash while frozen, tumbling for
	/// over a second or dying with a vehicle, gives a big crash and drops the vehicle. Airplane and
	/// Orni lose the premium vehicle, Gyro starts tumbling, and having no vehicle gives a small
	/// crash. Hover and Rocket outside the first case get only the bounce.
	/// </summary>
	internal void PlaySurfaceCrash(CacheData[] crashArray)
	{
		Bounce();
		// win alone is enough to take this branch, so even a vehicleless winner gets the big
		// crash. The near-death event is skipped for a win.
		if ((win) || (((frozen || (tumbling && Time.time - tumbleStart > 1f) || dying) &&
			         vehicleType != VehicleType.None)))
		{ 
			SpawnCrash(ActivateConstantGameObject(crashArray[(int)CrushSize.Big]));
			vehicleType = VehicleType.None;
			if(!win)
				Game.TriggerPlayerNearDeath();
		}
		else if (vehicleType == VehicleType.Airplane 
					|| vehicleType == VehicleType.Orni)
		{
			// Planes and ornithopters are swapped for a tumbling Gyro, which the player must tap
			// free.
			SpawnCrash(ActivateConstantGameObject(crashArray[(int)CrushSize.Big]));
			LosePremiumVehicle();
		}
		else if (vehicleType == VehicleType.Gyro)
		{
			// A Gyro keeps its vehicle and only starts tumbling; the guard avoids rerunning the
			// tumbling setter's side effects.
			if (!tumbling)
                    tumbling = true;

			SpawnCrash(ActivateConstantGameObject(crashArray[(int)CrushSize.Meduim]));
		}
		else if (vehicleType == VehicleType.None)
		{
			// Reached only when no vehicle remains, giving the smallest crash.
			SpawnCrash(ActivateConstantGameObject(crashArray[(int)CrushSize.Small]));
		}
	}

    /// <summary>
    /// Does nothing unless the effect was already instantiated, for example by precaching. The
    /// effect is put at Game.player's position, activated, its emitters are fired and its sprites
    /// are replayed.
    /// </summary>
    internal void PlayEffect(CacheData crushData, GameObject obstacle = null)
    {
        GameObject go = crushData.GameObject;
        if (go != null)
        {
            var spawnPosition = Game.player.transform.position;
            if (obstacle != null)
            {
                // The effect goes 0.01 below the larger of the two z values. For example, with the
                // player at z 0 and the obstacle at z 2, it goes to z 1.99.
                float minZ = Mathf.Max(spawnPosition.z, obstacle.transform.position.z);
                spawnPosition.z = minZ - 0.01f;
            }
            go.transform.position = spawnPosition;
			go.SetActiveRecursively(true);
			
			Util.CallEmitForEmmiters(crushData.emitters);

			foreach (tk2dAnimatedSprite anim in crushData.animations)
			{
				anim.Play ();
			}
        }
    }
		
	/// <summary>
	/// Loads a SoundData asset from Resources/Nodes/SoundData/. If no asset exists, soundData is
	/// null.
	/// </summary>
	public static void LoadSoundData(string soundDataName)
	{
		soundData = (SoundData)Resources.Load("Nodes/SoundData/" + soundDataName, typeof(SoundData));
	}
	
	/// <summary>
	/// A null clip is ignored. The source is created on first use even when sound is muted, but
	/// only unmuted calls play anything.
	/// </summary>
	public void PlayClipOnce(AudioClip clip, float volume = 1.0f)
	{
		if (clip)
		{
			if (audioSourcePlayOnce == null)
			{
				audioSourcePlayOnce = gameObject.AddComponent<AudioSource>();
				Util.InitAudioSource(audioSourcePlayOnce, false, soundData.soundVolume);
			}
			if(!GameManager.isMuteSound)
				audioSourcePlayOnce.PlayOneShot(clip, volume);
		}
	}
	
	/// <summary>
	/// Stops whatever engine loop is playing and restarts the source with the new clip and volume,
	/// so each call replaces the previous loop.
	/// </summary>
	public void PlayVehicleEmbient(AudioClip clip, float volume = 1.0f)
	{
		if (clip)
		{
			if (audioSourceVehicleEmbient == null)
			{
				audioSourceVehicleEmbient = gameObject.AddComponent<AudioSource>();
				Util.InitAudioSource(audioSourceVehicleEmbient, true, soundData.vehicleVolume);
			}
			if(!GameManager.isMuteSound)
			{
				audioSourceVehicleEmbient.Stop();
				audioSourceVehicleEmbient.volume = volume;
				audioSourceVehicleEmbient.clip = clip;
				audioSourceVehicleEmbient.Play();
			}
		}
	}
	
	/// <summary>
	/// Tumbling takes priority over dying, and dying stops the loop. Otherwise each vehicle type
	/// has its own clip, and None, Vac and Tractor leave the current loop unchanged.
	/// </summary>
	public void PlayCurrentVehicleEmbient()
	{
		if(!GameManager.isMuteSound)
		{
			if (tumbling)
			{
				PlayVehicleEmbient(soundData.hero_tumbling, soundData.hero_tumblingVolume);
			}
			else if(dying) StopVehicleEmbient();
			else
			{
				switch (vehicleType)
				{
				case VehicleType.Gyro:
					PlayVehicleEmbient(soundData.gyroplane, soundData.gyroplaneVolume);
					break;
				case VehicleType.Airplane:
					PlayVehicleEmbient(soundData.plane, soundData.planeVolume);
					break;
				case VehicleType.Hover:
					PlayVehicleEmbient(soundData.hovercraft, soundData.hovercraftVolume);
					break;
				case VehicleType.Orni:
					PlayVehicleEmbient(soundData.ornithopter, soundData.ornithopterVolume);
					break;
				case VehicleType.Rocket:
					PlayVehicleEmbient(soundData.rocket, soundData.rocketVolume);
					break;
				}
			}
		}
	}
	
	public void StopVehicleEmbient()
	{
		if (audioSourceVehicleEmbient != null)
			audioSourceVehicleEmbient.Stop();
	}
	
	/// <summary>
	/// Works like PlayVehicleEmbient, but on the separate ground-contact source, so the engine and
	/// ground loops can play together.
	/// </summary>
	public void PlayVehicleGroundSound(AudioClip clip, float volume = 1.0f)
	{
		if(clip)
		{
			if (audioSourceVehicleGroundSound == null)
			{
				audioSourceVehicleGroundSound = gameObject.AddComponent<AudioSource>();
				Util.InitAudioSource(audioSourceVehicleGroundSound, true, soundData.vehicleVolume);
			}
			if(!GameManager.isMuteSound)
			{
				audioSourceVehicleGroundSound.Stop();
				audioSourceVehicleGroundSound.volume = volume;
				audioSourceVehicleGroundSound.clip = clip;
				audioSourceVehicleGroundSound.Play();
			}
		}
	}
	
	public bool onGround{
		get
		{
			return _onGround;
		}
		set
		{
			_onGround = value;
		}
	}
	
	/// <summary>
	/// Setting this retags the vehicle and all its parts, to "Untagged" when immortal and "Player"
	/// otherwise. Tag-based checks for "Player" stop matching while immortal. The energy setter
	/// also ignores increases in this state.
	/// </summary>
	public bool immortal{
		get
		{
			return _immortal;
		}
		set
		{
			_immortal = value;
			if (_immortal)
			{
				vehicle.tag="Untagged";
				foreach(Part p in vehicle.parts)
				{
					p.tag="Untagged";
				}
			}
			else
			{
				vehicle.tag="Player";
				foreach(Part p in vehicle.parts)
				{
					p.tag="Player";
				}
			}
		}	
	}
	
	/// <summary>
	/// For a Gyro, needs level above 0 in the wheel upgrade (isWheel true) or the ski upgrade
	/// (isWheel false). A Hover always passes and every other type fails. It reads the upgrades
	/// from Game.player's vehicle, not this instance's.
	/// </summary>
	public bool CheckForVehicleGroundUpgrade (bool isWheel) {
		if (vehicleType == VehicleType.Gyro)
		{
			if (isWheel)
			{
				int wheelLevel = Game.player.vehicle.upgrade[(int)Gyro.Upgrade.Wheel];
				
				if (wheelLevel > 0) {
					return true;
				}
			}
			else
			{
				int skiLevel = Game.player.vehicle.upgrade[(int)Gyro.Upgrade.Ski];
				
				if (skiLevel > 0) {
					return true;
				}
			}
		}
		else if (vehicleType == VehicleType.Hover)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Plays only when grounded and only for Gyro or Hover. Rock gives wheel sound to Hover only,
	/// Ice and Water need skis, and Sand and Ground need wheels; a Hover passes every upgrade
	/// check.
	/// </summary>
	public void PlayCurrentVehicleGroundSound()
	{
		if (onGround)
		{
			if (vehicleType == VehicleType.Gyro || vehicleType == VehicleType.Hover)
			{
				switch (stageType)
				{
				case StageType.Rock:
					if (vehicleType == VehicleType.Hover)
						PlayVehicleGroundSound(soundData.gyro_wheels, soundData.gyro_wheelsVolume);
					break;
				case StageType.Ice:
					if (CheckForVehicleGroundUpgrade(false))
						PlayVehicleGroundSound(soundData.gyro_skis, soundData.gyro_skisVolume);
					break;
				case StageType.Sand:
					if (CheckForVehicleGroundUpgrade(true))
						PlayVehicleGroundSound(soundData.gyro_wheels, soundData.gyro_wheelsVolume);
					break;
				case StageType.Water:
					if (CheckForVehicleGroundUpgrade(false))
						PlayVehicleGroundSound(soundData.gyro_skis, soundData.gyro_skisVolume);
					break;
				case StageType.Ground:
					if (CheckForVehicleGroundUpgrade(true))
						PlayVehicleGroundSound(soundData.gyro_wheels, soundData.gyro_wheelsVolume);
					break;
				}
			}
		}
	}
	
	public void StopVehicleGroundSound()
	{
		if(audioSourceVehicleGroundSound)
		{
			audioSourceVehicleGroundSound.Stop();
		}
	}

	/// <summary>
	/// Vehicle type enumeration
	/// </summary>
	public enum VehicleType 
	{ 
		/// <summary>
		/// The integer values index the vehicles array and the generated parameter list. amount is
		/// the count sentinel (8), not a real vehicle.
		/// </summary>
		None, 
		Vac, 
		Tractor, 
		Hover, 
		Orni, 
		Airplane, 
		Rocket, 
		Gyro, 
		amount 
	}
	
	/// <summary>
	/// vehiAmount and vehiLast match VehicleType.amount and the index of Gyro.
	/// </summary>
	public const int vehiAmount = 8;
	public const int vehiLast = 7;
	
	/// <summary>
	/// The name of a PlayerParam asset under Resources/Nodes/Player/. It is reset to "defaultParam"
	/// when empty.
	/// </summary>
	[HideInInspector]
	public string paramAssetName = "defaultParam";
	/// <summary>
	/// The serialized backing field. _setVehicle writes it directly, while the public setter adds
	/// events and armor handling around that.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private VehicleType _vehicleType = VehicleType.Gyro;
	
	/// <summary>
	/// A real change fires the rocket take or lose event, sets armorCount, swaps the vehicle and
	/// fires the take-vehicle event. Assigning Rocket while already in a rocket only resets its
	/// crush counter and rest clip. Assigning any other unchanged type does nothing.
	/// </summary>
	public VehicleType vehicleType
	{
		get
		{
			return _vehicleType;
		}
		set
		{
			if (value != _vehicleType)
			{
				VehicleType oldVehicle = value;
				// The getter still returns the old type here, because _setVehicle has not run yet,
				// so this tests whether a rocket is being left.
				if (vehicleType == VehicleType.Rocket)
				{                    
                    Game.TriggerPlayerLoseRocket(); 
				}
                else if (value == VehicleType.Rocket)
                {
                    Game.TriggerPlayerTakeRocket(); 
                }
				// The armor boost grants one absorbed hit when moving to any vehicle except Gyro;
				// every other change clears it. GetChanceOfDestroyObject uses up this count.
				if(isArmor && value != Player.VehicleType.Gyro)
				{
					armorCount = 1;
				}
				else
				{
					armorCount = 0;
				}
				_setVehicle(value);
                Game.TriggerPlayerTakeVehicle(oldVehicle, value);
			}
			else if (value == VehicleType.Rocket)
			{
				((Rocket)vehicle).crushCount = 0; 
				((Rocket)vehicle).rocketRest.clip = (int)RocketRest.State.idle; 
			}
		}
	}
	
	public float maxEnergy{
		get
		{
			return _maxEnergy;
		}
	}
	
	/// <summary>
	/// Falls back to the default asset name when none is set, then loads the parameters.
	/// </summary>
	public void SetVehiParam()
	{
		if (string.IsNullOrEmpty(paramAssetName))
		{
			paramAssetName = "defaultParam";
		}
		LoadParam();
	}
	
	/// <summary>
	/// Loads the PlayerParam asset. If it is missing, builds an in-memory one with a default entry
	/// named after each VehicleType; the path string only supplies the name "defaultParam". If a
	/// vehicle exists, its shared baseParam is set and copied into its own param object, so runtime
	/// changes leave the asset's values untouched.
	/// </summary>
	public void LoadParam()
	{
		param = (PlayerParam)Resources.Load("Nodes/Player/" + paramAssetName, typeof(PlayerParam));
			
		if (param == null)
		{
			param = ScriptableObject.CreateInstance<PlayerParam>();
			string assetPathAndName = "Assets/Resources/Nodes/Player/" + paramAssetName + ".asset";

			param.name = Path.GetFileNameWithoutExtension(assetPathAndName);
			param.vehiParam = new List<PlayerParam.Pair>();
			for (int i = 0; i < (int)VehicleType.amount; i++)
			{
				VehicleType type = (VehicleType)i;
				param.vehiParam.Add(new PlayerParam.Pair(type.ToString(), new Vehicle.Param()));
			}
		}
		if (vehicle != null)
		{
			PlayerParam.Pair vehiParams = param.vehiParam.Find(p => p.name == _vehicleType.ToString());
			if(vehiParams != null)
			{
				vehicle.baseParam = vehiParams.param;
				if(vehicle.param == null)
					vehicle.param = new Vehicle.Param();
				vehicle.baseParam.CopyTo(vehicle.param);
			}
			else
			{
				// A missing entry for the current type is logged, and Debug.DebugBreak pauses the
				// editor.
				Debug.LogError("В ассете нет настроек для данного аппарата");
				Debug.DebugBreak();
			}
		}
	}
	
	/// <summary>
	/// Parameters must load before CalcMaxEnergy reads them, and maxEnergy must be set before the
	/// energy assignment, because the setter clamps to it.
	/// </summary>
	void Awake()
	{
		SetVehiParam();
		CalcMaxEnergy();
		energy = maxEnergy;

        // Subscribes to static Game events; OnDestroy removes the same handlers so a destroyed
        // player is not called.
        Game.PlayerTakeFood += TakeFood;
        Game.PlayerFlyObstacleCollision += CollideFlyObstacle;
        Game.PlayerGroundObstacleCollision += CollideGroundObstacle;
        Game.PlayerSwingStick += SwingStick;
		Game.PlayerTakeThoughtCluster += ClusterBonus;
	}

    void OnDestroy()
    {
        Game.PlayerTakeFood -= TakeFood;
        Game.PlayerFlyObstacleCollision -= CollideFlyObstacle;
        Game.PlayerGroundObstacleCollision -= CollideGroundObstacle;
        Game.PlayerSwingStick -= SwingStick;
		Game.PlayerTakeThoughtCluster -= ClusterBonus;
    }
	
	/// <summary>
	/// Acts only when the whole cluster was collected (take equals overal). Each bonus is linear in
	/// take. For example, with take 5, speedBonusKoef 2 and speedBonus 10, the speed bonus is 20. A
	/// successful repair rebuilds the vehicle and highlights its newest part; otherwise the boost
	/// sound plays only if there is a speed bonus.
	/// </summary>
	void ClusterBonus(int take, int overal)
	{
		if (take == overal)
		{
			float speedBonusInPercents = take * vehicle.param.speedBonusKoef + vehicle.param.speedBonus;
			float energyBonus = take * vehicle.param.energyBonusKoef + vehicle.param.energyBonus;
			int thoughtBonusCount = (int)(take * vehicle.param.thoughtBonusKoef + vehicle.param.thoughtBonus);
			bool isFixed = vehicle.Fix();
			
			if (isFixed)
			{
				_setVehicle(_vehicleType);
				Part p = vehicle.parts[vehicle.parts.Count - 1];
				p.Hightlight(2, 8);
				PlayClipOnce(soundData.assemblyVehicle, soundData.assemblyVehicleVolume);
				Game.TriggerPlayerRepairVehicle();
			}
			else if (speedBonusInPercents > 0)
			{			
				PlayClipOnce(soundData.boost, soundData.boostVolume);
			}
			
			if (speedBonusInPercents > 0)
			{
				// Below the limit, speed jumps to maxVelocity plus the bonus; otherwise the bonus
				// is added. With maxVelocity 40 and bonus 20, speed 30 becomes 60 and speed 50
				// becomes 70.
				if (horizontalVelocity < vehicle.param.maxVelocity)
					SetHorizontalVelocity(vehicle.param.maxVelocity + speedBonusInPercents);
				else AddHorizontalVelocity(speedBonusInPercents);
			}
			
			if (energyBonus > 0)
			{
				PlayClipOnce(soundData.hero_food, soundData.hero_foodVolume);
			}
			
			// Applied even when the bonus is 0. The setter caps the result at maxEnergy.
			energy += energyBonus;
			if (thoughtBonusCount > 0)
				Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.ThoughtObject, thoughtBonusCount);
			
			PlayEffect(crushEffectClusterBonus);
		}
	}
	
	/// <summary>
	/// Switches to the rocket through _setVehicle, so the vehicleType setter's events and armor
	/// reset do not run. It records the start time and duration; PlayerFixedUpdate switches back to
	/// Gyro once halfRocketTime has passed.
	/// </summary>
	void _SetHalfRocket()
	{
		_setVehicle(VehicleType.Rocket);
		Rocket theVehicle = (Rocket)vehicle;
		theVehicle.rocketRest.clip = 3;

		halfRocketStart = Time.time;
		halfRocketTime = param.halfRocketTime;
		halfRocketSpeed = param.halfRocketSpeed;
		halfRocket =  true;
	}

	/// <summary>
	/// Chooses maxEnergy from the fuel-box upgrade level bought for the Gyro. Kid mode counts as
	/// level 3, and a missing part counts as level 0. Without gadgetry storage, or after the box
	/// detached, the base value is used. A level outside 0 to 3 leaves _maxEnergy unchanged.
	/// </summary>
	public void CalcMaxEnergy()
	{
		if (Game.gadgetryStorage != null && !boxDetached)
		{
			VehicleShop.Part[] parts = Game.gadgetryStorage.gyro.GetBuyParts();
			// The box's position in the bought-parts array is its partType offset from
			// Gyro_wheels.
			const int i = (int)VehicleShop.Part.partType.Gyro_box - (int)VehicleShop.Part.partType.Gyro_wheels;
            int levelFuel = GameManager.isActiveKidMode ? 3 : parts[i] == null ? 0 : parts[i].level;
			switch (levelFuel)
			{
			case 0:
				_maxEnergy = param.maxEnergy;
				break;
			case 1:
				_maxEnergy = param.energyUpgrade1;
				break;
			case 2:
				_maxEnergy = param.energyUpgrade2;
				break;
			case 3:
				_maxEnergy = param.energyUpgrade3;
				break;
			}
		}
		else
		{
			_maxEnergy = param.maxEnergy;
		}
	}
	
	/// <summary>
	/// Creates a child GameObject named after the type and adds the component whose class name
	/// matches the enum name. It puts the object on layer 11 and stores the component in the slot
	/// for _vehicleType, which _setVehicle has already set to newVehicle.
	/// </summary>
	void _createBaseVehicle(VehicleType newVehicle)
	{
		GameObject newVehiObj = new GameObject();
		newVehiObj.transform.parent = this.transform;
		newVehiObj.transform.localPosition = Vector3.zero;
		newVehiObj.name = newVehicle.ToString();
		vehicle = (Vehicle)newVehiObj.AddComponent(newVehicle.ToString());
		vehicle.tag = "Player";
		vehicle.gameObject.layer = 11;
		vehicle.player = this;
		vehicles[(int)vehicleType] = vehicle;
	}
	
	/// <summary>
	/// Swaps the active vehicle. In order, it records the type, ends any lightning effect, makes
	/// sure parameters exist, hides the old vehicle, reuses or creates the cached one, copies its
	/// parameters, calls Set(), reapplies the velocity fields, resets rotation and picks the ground
	/// mode. PlaySurfaceCrash, the tumble recovery and the cluster repair call it on the current
	/// type to rebuild the vehicle in place.
	/// </summary>
	void _setVehicle(VehicleType newVehicle)
	{
		_vehicleType = newVehicle;
		
		// The lightning effect hides the vehicle's sprites, so it is ended before another vehicle
		// becomes active.
		if (bolt)
		{
			ThunderboltEnd(null, 0);
		}
		
		if (param == null)
		{
			SetVehiParam();
		}
		
		if (vehicle != null)
		{
			Util.SetActiveRecursivelySafe(vehicle.gameObject, false);
		}
		
		if (vehicles == null || vehicles.Length == 0)
		{
			vehicles = new Vehicle[(int)VehicleType.amount];
		}
		// The getter now returns newVehicle, because _vehicleType was set above.
		vehicle = vehicles[(int)vehicleType];
		if (vehicle == null)
		{
			_createBaseVehicle(newVehicle);
		}
		else
		{
			if (vehicle.player == null)
			{
				vehicle.player = this;
			}
			vehicle.gameObject.active = true;
			vehicle.transform.localPosition = Vector3.zero;
			vehicle.transform.localRotation = Quaternion.identity;
		}
		string vehicleName = newVehicle.ToString();
		PlayerParam.Pair vehiParams = param.vehiParam.Find(p => p.name == vehicleName);
		if(vehiParams != null)
		{
			vehicle.baseParam = vehiParams.param;
			if(vehicle.param == null)
				vehicle.param = new Vehicle.Param();
			vehicle.baseParam.CopyTo(vehicle.param);
		}
		vehicle.Set();
		// Passes the stored velocity fields to the new vehicle so the switch keeps the player's
		// motion.
		SetVerticalVelocity(verticalVelocity);
		SetHorizontalVelocity(horizontalVelocity);
		
		// Near the ground, a weak climb is raised to 5. For example, altitude 2 with vertical
		// speed 0 becomes vertical speed 5.
		if (altitude < 5f && verticalVelocity < 5f)
			SetVerticalVelocity(5f);

		// Counts the switch as a takeoff for the airtime passed to Untouched.
		riseTime = Time.time;
		
		onGround = false;
		this.transform.rotation = Quaternion.identity;
		vehicle.transform.rotation = Quaternion.identity;
		
		// An ornithopter starts with an automatic tap and 50 extra upward velocity.
		if (newVehicle == VehicleType.Orni)
		{
			Touch();
			AddVerticalVelocity(50, false);
		}
		
		// Hover, Rocket, Airplane and a Gyro on a non-pogo chassis get rigidGround false, which
		// makes RefreshAltitude push them up whenever they dip below the ground. The other cases
		// allow sinking up to 3 units before the player is snapped up.
		if (newVehicle == VehicleType.Hover ||
			newVehicle == VehicleType.Rocket ||
			newVehicle == VehicleType.Airplane ||
			(newVehicle == VehicleType.Gyro && vehicle.chassis != vehicle.chassisPogo && vehicle.chassis != null))
		{
			if (rigidGround)
				rigidGround = false;
		}
		else
		{
			if (!rigidGround)
				rigidGround = true;
		}
	}

	public bool medicineUsed = false;
	public bool medicineTried = false;
	
	public static tk2dAnimatedSprite workingCloud;
	
	/// <summary>
	/// Reuses a scene object with this name if one exists; otherwise it instantiates the prefab
	/// from Resources and gives it that name.
	/// </summary>
	tk2dAnimatedSprite _setWorkingCloud(string objectName, string prefabPath)
	{
		GameObject spawnedGameObject = GameObject.Find(objectName);
		if (!spawnedGameObject)
		{
			UnityEngine.Object prefab = UnityEngine.Resources.Load(prefabPath);
			if (prefab)
			{
				spawnedGameObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
				spawnedGameObject.name = objectName;
			}
		}
		return spawnedGameObject.GetComponent<tk2dAnimatedSprite>();
	}
	
	/// <summary>
	/// Needs workingCloud, which Init assigns. The cloud is placed at an offset of +3, -6.3, -3
	/// from Game.player and played.
	/// </summary>
	public static void PlayChangeVehicleAnimation()
	{
		workingCloud.transform.position = new Vector3(Game.player.transform.position.x + 3f, 
									Game.player.transform.position.y - 6.3f, 
									Game.player.transform.position.z - 3f);
		workingCloud.Play();
	}

	public float fruitKoef;
	public bool isArmor;
	public int armorCount;
	public bool isLightDefender;
	public float pepperAddVelocity;
	public float pepperSlow;
	public bool boxDetached;
	public bool touchFlag;
	/// <summary>
	/// One flag per BoostItem.BoostType, marking boosts applied to this run.
	/// </summary>
	public bool[] usedBoost = new bool[(int)BoostItem.BoostType.max];
	
	/// <summary>
	/// Prepares a run. It clears the boost flags, creates the working cloud, makes sure
	/// BoostManager is initialised and spends one of each owned boost. It then builds every vehicle
	/// and picks the starting one: a half-rocket if owned, otherwise param.startVehicleType.
	/// </summary>
	public void Init()
	{
		if (usedBoost == null)
		{
			usedBoost = new bool[(int)BoostItem.BoostType.max];
		}
		// The flags start cleared on every Init, even when the array already existed.
		Array.Clear(usedBoost, 0, (int)BoostItem.BoostType.max);
		workingCloud = _setWorkingCloud("WorkingCloud", "Prefabs/WorkingCloud");
		
		// Tries to initialise the BoostManager found in the scene when the static
		// lightingConductor is not set yet; the lines below read the static items directly.
		if (!BoostManager.lightingConductor)
		{
			GameObject boostManager = GameObject.Find("BoostManager");
			if(boostManager)
			{
				BoostManager boostScript = boostManager.GetComponent<BoostManager>();
				if(boostScript)
				{
					boostScript.InitBoostManager();
				}
			}			
		}
		
		// Kid mode grants the lightning conductor without spending an item; otherwise one owned
		// item is used up. The armor, flavor enhancer and medicine chest follow the same rule
		// below.
		if (BoostManager.lightingConductor.currentPlayerCount > 0 || GameManager.isActiveKidMode)
		{
			isLightDefender = true;
			
			if (!GameManager.isActiveKidMode)
				BoostManager.lightingConductor.ChangePlayerItemsCount(-1);
			
			usedBoost[(int)BoostItem.BoostType.LightingConductor] = true;
		}
		else
		{
			isLightDefender = false;
		}
		
		if (BoostManager.armor.currentPlayerCount > 0 || GameManager.isActiveKidMode)
		{
			isArmor = true;
			
			if (!GameManager.isActiveKidMode)
				BoostManager.armor.ChangePlayerItemsCount(-1);
			
			usedBoost[(int)BoostItem.BoostType.Armor] = true;
		}
		else
		{
			isArmor = false;
		}
		armorCount = 0;
		
		showAllParts = false;
		// Parameters are reloaded so every vehicle built below copies current values.
		SetVehiParam();
		// Switching through each type once creates and caches its Vehicle component, so later
		// switches only reactivate it. The sequence ends on Gyro.
		_setVehicle(VehicleType.Hover);
		_setVehicle(VehicleType.Orni);
		_setVehicle(VehicleType.Airplane);
		_setVehicle(VehicleType.Rocket);
		_setVehicle(VehicleType.Gyro);
		halfRocket = false;
		if (BoostManager.halfRocket.currentPlayerCount > 0)
		{
			_SetHalfRocket();
			BoostManager.halfRocket.ChangePlayerItemsCount(-1);
			usedBoost[(int)BoostItem.BoostType.HalfRocket] = true;
		}
		else
		{
			// Goes through the vehicleType setter; if the start type is Gyro, the setter sees no
			// change and does nothing.
			vehicleType = param.startVehicleType;
		}
		
		// A zero value counts as unset and is replaced with 50 in the shared param object itself.
		if (param.pepperAddVelocity == 0)
			param.pepperAddVelocity = 50f;
		if (BoostManager.doublePepper.currentPlayerCount > 0)
		{
			// Double pepper halves the slowdown and multiplies the push by 1.3. With boostSlow 10
			// and pepperAddVelocity 50, that gives 5 and 65.
			pepperSlow = param.boostSlow * 0.5f;
			pepperAddVelocity = param.pepperAddVelocity * 1.3f;
			BoostManager.doublePepper.ChangePlayerItemsCount(-1);
			usedBoost[(int)BoostItem.BoostType.DoublePepper] = true;
		}
		else
		{
			pepperSlow = param.boostSlow;
			pepperAddVelocity = param.pepperAddVelocity;
		}

		// fruitKoef multiplies food energy in TakeFood.
		if (BoostManager.flavorEnhancer.currentPlayerCount > 0 || GameManager.isActiveKidMode)
		{
			fruitKoef = 2f;
			if (!GameManager.isActiveKidMode)
				BoostManager.flavorEnhancer.ChangePlayerItemsCount(-1);
			usedBoost[(int)BoostItem.BoostType.FlavorEnhancer] = true;
		}
		else fruitKoef = 1;

		// Medicine items are only flagged here; UseMedicine spends them.
		if (BoostManager.medicineChest.currentPlayerCount > 0 || GameManager.isActiveKidMode)
		{
			usedBoost[(int)BoostItem.BoostType.MedicineChest] = true;
		}

		if (BoostManager.medicine.currentPlayerCount > 0)
		{
			usedBoost[(int)BoostItem.BoostType.Medicine] = true;
		}
		medicineUsed = false;
		medicineTried = false;
	}
	
	/// <summary>
	/// Works once per run, only while alive and with a vehicle. It prefers a medicine chest, then
	/// plain medicine, then a free chest in kid mode. The restored energy is a fraction of
	/// maxEnergy: medicineChest 0.5 with maxEnergy 200 adds 100. It then clears frozen, tumbling
	/// and dying. With nothing owned it opens the shop and leaves medicineUsed false.
	/// </summary>
	public void UseMedicine()
	{
		if (!medicineUsed && !died && vehicleType != VehicleType.None)
		{
			// In kid mode the two owned-item branches below are skipped, so the free chest branch
			// always runs.
			if (BoostManager.medicineChest.currentPlayerCount > 0 || 
				BoostManager.medicine.currentPlayerCount > 0 || 
				GameManager.isActiveKidMode)
			{
				if (!GameManager.isActiveKidMode && BoostManager.medicineChest.currentPlayerCount > 0)
				{
					BoostManager.medicineChest.ChangePlayerItemsCount(-1);
					usedBoost[(int)BoostItem.BoostType.MedicineChest] = false;
					energy += param.medicineChest * maxEnergy;
				}
				else if (!GameManager.isActiveKidMode && BoostManager.medicine.currentPlayerCount > 0)
				{
					BoostManager.medicine.ChangePlayerItemsCount(-1);
					usedBoost[(int)BoostItem.BoostType.Medicine] = false;
					energy += param.medicine * maxEnergy;
				}
				else
				{
					energy += param.medicineChest * maxEnergy;
					usedBoost[(int)BoostItem.BoostType.MedicineChest] = false;
				}
				UIManager.topPanel.startGameManager.gamePlayScreen.DeactivateMedicineIcon();
				// Set after a successful use so neither the manual call nor the automatic call at
				// zero energy applies medicine twice.
				medicineUsed = true;
				
				PlayEffect(crushEffectClusterBonus);
				PlayEffect(crushEffectBangMedicine);
				
				PlayClipOnce(soundData.useMedicine, soundData.useMedicineVolume);
				// The extra upward velocity lifts a falling player after recovery.
				AddVerticalVelocity(50, false);
				if (frozen)
					frozen = false;
				if (tumbling)
					tumbling = false;
				if (dying)
					dying = false;
			}
			else
			{
				// Shown when no medicine or chest is owned and kid mode is off.
				Game.TriggerMedicineShopShow();
			}
		}
	}
	
	private Vector3 savedAngularVelocity;
	private Vector3 savedVelocity;
	private RigidbodyConstraints savedConstrain;
		
	/// <summary>
	/// Resets per-run state after Init. The vehicle must already exist, because Untouch at the end
	/// calls into it.
	/// </summary>
	public void StartPlayer()
	{
		CalcMaxEnergy();
		win = false;
		// Assigns the field directly, which skips the setter's clamping, tutorial check and
		// change-energy event.
		_energy = _maxEnergy;
		linkedCamera = true;
		paused = false;
		demoMode = false;
		loadFromShop = true;
		lastTouch = 0;
		startDistance = transform.position.x;
		RefreshAltitude();
		prevAltitude = altitude;
		_prevEnergy = energy;
		prevOnGround = onGround;
		_touched = false;
		riseTime = 0;
		// Both timing gates start idle, so the first press of the run is accepted at once.
		touchMinTimeReached = true;
		touchMaxTimeReached = true;
		// A zero parameter falls back to 5 degrees per step.
		tumbleRotateSpeed = (param.tumbleRotateSpeed == 0.0f) ? 5f : param.tumbleRotateSpeed;
		_cold = false;
		_frozen = false;
		// Puts the vehicle in the released state before the first input arrives.
		Untouch();
	}
	/// <summary>
	/// Called once per rendered frame. It turns Input.touchCount into edge events, enqueuing touch
	/// on a press and untouch on a release. touchFlag records a held finger so PlayerFixedUpdate
	/// can fill steps between edges.
	/// </summary>
	public void PlayerUpdate()
	{
		// While the time scale is zero, even the viewport position is left stale.
		if (Time.timeScale == 0)
			return;
		
		// Updated before the pause check, so the viewport position stays current while paused,
		// after a win and after death.
		_viewPortPosition = Camera.mainCamera.WorldToViewportPoint(transform.position);
		if (win || paused || died)
			return;
		
		bool touchBegin = false;
		bool touchEnd = false;
		// Edge detection runs even during a skyjump or while dying, keeping _touched in step with
		// the fingers; only the queuing below is suppressed.
		if (Input.touchCount > 0)
		{
			if (!_touched)
			{
				_touched = true;
				touchBegin = true;
			}
		}
		else if (_touched)
		{
			_touched = false;
			touchEnd = true;
		}
		touchFlag = false;
		// No input is queued during a skyjump or while dying, and touchFlag stays false.
		if(!skyjump && !dying)
		{
			if(touchBegin)
			{
				input.Enqueue(InputState.touch);
				touchFlag = true;
			}
			else if(touchEnd)
			{
				input.Enqueue(InputState.untouch);
				touchFlag = false;
			}
			else if(_touched)
			{
				touchFlag = true;
			}
		}
	}	
	
	/// <summary>
	/// Starts a press. prevTouchDelta is the idle gap since the last release: with lastTouch 10.0,
	/// thisTouchLen 0.3 and now 10.8, it is 0.5. Each press costs the vehicle's tapEnergy.
	/// </summary>
	public void Touch()
	{
		PlayClipOnce(soundData.hero_tap, soundData.hero_tapVolume);
		prevTouchDelta = Time.time - lastTouch - thisTouchLen;
		lastTouch = Time.time;
		vehicle.Touch(prevTouchDelta);
		energy -= vehicle.param.tapEnergy;
		prevInputState = InputState.touch;
	}
	
	public void Touched()
	{
		vehicle.Touched(prevTouchDelta, Time.time - lastTouch);
		// Holding drains tapEnergy every tapTime seconds, in proportion to the step time, and a
		// tapTime of 0 counts as 1. With tapEnergy 2, tapTime 0.5 and a 0.02 s step, each step
		// costs 0.08.
		energy -= vehicle.param.tapEnergy*(Time.deltaTime/(vehicle.param.tapTime == 0.0f?1f:vehicle.param.tapTime));
		prevInputState = InputState.touched;
	}
	
	/// <summary>
	/// Records the length of the press that just ended, so the next Touch can compute its gap, and
	/// tells the vehicle about the release.
	/// </summary>
	private void Untouch()
	{
		thisTouchLen = Time.time - lastTouch;
		vehicle.Untouch(prevTouchDelta, thisTouchLen);
		prevInputState = InputState.untouch;
	}
	
	/// <summary>
	/// The first argument is the time since the last release and the second is the time since
	/// leaving the ground.
	/// </summary>
	private void Untouched()
	{
		vehicle.Untouched(Time.time - lastTouch - thisTouchLen, Time.time - riseTime);
		prevInputState = InputState.untouched;
	}
	
	/// <summary>
	/// Energy as of the last non-negative write, used to detect the drop through 25 percent.
	/// </summary>
	private float _prevEnergy;
	
	/// <summary>
	/// The setter ignores increases while immortal, caps at maxEnergy and shows the low-energy
	/// tutorial when the ratio falls through 25 percent. At zero or below, it clamps to 0 and,
	/// unless the player has won, starts dying, retracts a Gyro's chassis and releases touch. Every
	/// write that gets past the immortal check fires the change-energy event.
	/// </summary>
	public float energy
	{
		get { return _energy; }
		set
		{
			if (immortal && _energy < value)
			{
				return;
			}
			
			_energy = value;
			if (_energy > _maxEnergy)
				_energy = _maxEnergy;
			if(_energy >= 0)
			{
				float curCoef = _energy / maxEnergy;
				float prevCoef = _prevEnergy / maxEnergy;
				// A crossing needs the previous ratio at or above 0.25 and the new one at or
				// below. With maxEnergy 100, going from 30 to 20 fires the message once.
				if (curCoef <= 0.25f && prevCoef >= 0.25f)
				{
					GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.LoseEnergy);				
				}
				_prevEnergy = _energy;
			}
			// Dying is cleared by regaining energy, but only with a vehicle and while not
			// tumbling.
			if (dying && _energy > 0 && vehicleType != VehicleType.None && !tumbling)
			dying = false;
			if (_energy <= 0)
			{
				_energy = 0;
				if (!win)
				{
					dying = true;
					if (vehicleType == VehicleType.Gyro)
					((Gyro)vehicle).RetractChassis();
					Untouch();
				}
			}
			
			energyCoef = _energy / maxEnergy;
			Game.TriggerPlayerChangeEnergy(energyCoef);
		}
	}

    /// <summary>
    /// Food energy is scaled by fruitKoef, which is 2 with the flavor enhancer and 1 otherwise.
    /// </summary>
    public void TakeFood(int value, FoodSettings.FoodTypes foodType)
    {
        energy += value * fruitKoef;
    }

	/// <summary>
	/// Entering the tumble locks a Gyro's physics rotation; PlayerFixedUpdate spins the player
	/// transform instead. It also records tumbleStart, drops the vehicle into a loose state and
	/// zeroes its motor forces. Leaving the tumble stops rotation and torque, then sets
	/// tumbleRecovering so PlayerFixedUpdate eases the player upright. Each assignment reruns these
	/// steps, even when the value does not change.
	/// </summary>
	public bool tumbling {
		get { return _tumbling; }
		set {
			_tumbling = value;
            if (_tumbling)
            {
				// All three rotation axes are frozen; the recovery code in PlayerFixedUpdate later
				// frees the z axis again.
				if (vehicleType == VehicleType.Gyro) 
				{
					// gyro: freeze translation by z and all rotations
					vehicle.vehi.rigid.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX
							 | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
				tumbleRecovering = false;
				GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.LoosControl, 1f);
				tumbleStart = Time.time;
				vehicle.Loose();
				if (vehicle.frontal)
				vehicle.frontal.gameObject.active = false;
				onGround = false;
				vehicle.motor.runForce = 0;
				vehicle.motor.liftForce = 0;
				if (vehicleType == VehicleType.Gyro)
				{
					vehicle.head.clip = 3;
                    if (vehicle.vehi.constantForce != null)
                    {
                        vehicle.vehi.constantForce.force = Vector3.zero;
                        vehicle.vehi.constantForce.relativeForce = Vector3.zero;
                    }
					((Gyro)vehicle).RetractChassis();
				}
      		} else
            {
				// The Gyro's head goes back to clip 0, out of the tumble clip set on entry.
				if (vehicleType == VehicleType.Gyro)
				{vehicle.head.clip = 0;}
            	vehicle.vehi.rigid.angularVelocity = Vector3.zero;
                vehicle.vehi.constantForce.torque = Vector3.zero;
				tumbleRecovering = true;
            }
			// Only the Gyro swaps its engine loop for the tumbling sound and back.
			if (_tumbling)
			{	
				if (vehicleType == VehicleType.Gyro)
					PlayVehicleEmbient(soundData.hero_tumbling, soundData.hero_tumblingVolume);
			}
			else if (vehicleType == VehicleType.Gyro)
				PlayVehicleEmbient(soundData.gyroplane, soundData.gyroplaneVolume);
        }
    }
	
	// tumbleing
	public float tumbleStart;
	/// <summary>
	/// True while the player is being eased back to upright after a tumble; PlayerFixedUpdate
	/// clears it once the rotation settles.
	/// </summary>
	public bool tumbleRecovering;
	/// <summary>
	/// Degrees turned per fixed step while tumbling. StartPlayer and Bounce overwrite it.
	/// </summary>
	public float tumbleRotateSpeed = 15f;
	
	// win
	internal bool win = false;
	/// <summary>
	/// Clears the status flags through their setters, so each one's exit side effects run. A player
	/// with no vehicle or a Hover gets a big water crash and a Gyro. Gravity and constant forces
	/// are then switched off for the player and every part, and the final music plays.
	/// </summary>
	public void Win(Vector3 target)
	{
		win = true;
		Game.TriggerPlayerCompleteGame();
		touchFlag = false;
		if (tumbling)
			tumbling = false;
		if (cold)
			cold = false;
		if (frozen)
			frozen = false;
		if (died)
			died = false;
		if (vehicleType == VehicleType.None || vehicleType == VehicleType.Hover)
		{
			SpawnCrash(ActivateConstantGameObject(waterCrashes[(int)CrushSize.Big]));
			vehicleType = VehicleType.Gyro;
		}
		if (vehicleType != VehicleType.Rocket)
			vehicle.head.clip = 0;
		// Turns off gravity on this GameObject's rigidbody, if it has one; the parts are handled
		// in the loop below.
		if (rigidbody)
			rigidbody.useGravity = false;
		foreach (Part p in vehicle.parts)
		{
			if (p.rigid)
				p.rigid.useGravity = false;
			if (p.constantForce)
				p.constantForce.enabled = false;
		}
		
		PlayClipOnce(soundData.finalMusic, soundData.finalMusicVolume);
		GameManager.musicManager.StopCurrentMusic();
	}
	
	/// <summary>
	/// Lifts the player 0.2 units, then sets velocities by state: fixed values after a win or while
	/// dying. Otherwise vertical speed grows with the distance below maxAltitude:
	/// tumbleVerticalSpeed 0.5, maxAltitude 60 and altitude 20 give 20.
	/// </summary>
	private void Bounce()
	{
		transform.Translate(Vector3.up * 0.2f);
		
		if (win)
		{
			SetVerticalVelocity(18f);
			SetHorizontalVelocity(13f);
		}
		else if (dying)
		{
			SetVerticalVelocity(25f);
			SetHorizontalVelocity(20f);
		}
		else
		{
			// The spin rate is proportional to the current forward speed.
			tumbleRotateSpeed = param.tumbleRotateSpeed * horizontalVelocity;
			SetVerticalVelocity(param.tumbleVerticalSpeed * (vehicle.param.maxAltitude -altitude));
			SetHorizontalVelocity(param.tumbleHorizontalSpeed * horizontalVelocity);

			vehicle.vehi.liftForce = - param.tumbleVerticalForce;
		}
	}
	
	/// <summary>
	/// Switches to a Gyro through the setter, starts tumbling and presets the tap counter, then
	/// queues two presses. In kid mode the counter goes 1, 2, 3 and control returns on the next
	/// fixed step. Otherwise it reaches 5 and is compared with param.tapsForFreedom.
	/// </summary>
	public void LosePremiumVehicle()
	{
		vehicleType = VehicleType.Gyro;
		tumbling = true;
		if(GameManager.isActiveKidMode)
		{
			_tapsForFreedom = 1;
		}
		else
		{
			_tapsForFreedom = 3;
		}
		input.Enqueue(InputState.touch);
		input.Enqueue(InputState.touch);
	}
	
	/// <summary>
	/// Random.Range(0, 1) for floats includes both ends, so a chance of 1 always destroys. Dying,
	/// tumbling or frozen destroy regardless of the chance.
	/// </summary>
	public bool IsDestroyObstacle(float destroyChance)
	{
		return (destroyChance >= UnityEngine.Random.Range(0f, 1f)
		        || dying || tumbling || frozen);
	}
	
	/// <summary>
	/// Every ground obstacle bounces the player. A Gyro plays the crash effect and starts tumbling,
	/// while any other vehicle plays the vehicle-loss effect and is replaced by a tumbling Gyro.
	/// </summary>
	public void CollideGroundObstacle(BaseObstacle obstacle)
	{
		Bounce();
		if (vehicleType == VehicleType.Gyro)
		{
            PlayEffect(crushEffectAtGroundWithoutLoseVehicle, obstacle.gameObject);
			PlayClipOnce(soundData.hero_crash, soundData.hero_crashVolume);
		}
		else
		{
            PlayEffect(crushEffectAtGroundWithLoseVehicle, obstacle.gameObject);
			PlayClipOnce(soundData.bonusVehicleLose, soundData.bonusVehicleLoseVolume);
		}
		
		if (vehicleType != VehicleType.Gyro)
				LosePremiumVehicle();
			else tumbling = true;
	}
	
	private void CollideFlyObstacle(BaseObstacle flyObstacle)
	{
		// Flying obstacles are ignored after a win; the ground version has no such check.
		if (win)
			return;
		Bounce();
		if (vehicleType == VehicleType.Gyro)
		{
            PlayEffect(crushEffectInAirWithoutLoseVehicle, flyObstacle.gameObject);
			PlayClipOnce(soundData.hero_crash, soundData.hero_crashVolume);
		}
		else
		{
            PlayEffect(crushEffectInAirWithLoseVehicle, flyObstacle.gameObject);
			PlayClipOnce(soundData.bonusVehicleLose, soundData.bonusVehicleLoseVolume);
		}
		
		if (vehicleType != VehicleType.Gyro)
				LosePremiumVehicle();
			else tumbling = true;
	}

    /// <summary>
    /// The thrower strikes only if the vehicle has one and the player is not frozen.
    /// </summary>
    public void SwingStick()
    {
        if (vehicle.thrower != null && !frozen)
            vehicle.thrower.Strike();
    }
	
	/// <summary>
	/// Ends the run once: whichever of a killer beast, Doc's landing or Doc's timer comes first.
	/// </summary>
	public void GameOver()
	{
		// The flag and the pause are set before the events fire, so a handler that calls back here
		// does nothing.
		if (gameOvered) return;
		gameOvered = true;
		paused = true;
        // Reads the current phase, so RefreshAltitude must have found a phase before the run ends.
        Game.TriggerPlayerDeadInPhase(phase.phase.uiPhaseType);

        Game.TriggerGameOver();
		Game.TriggerResultScreenShow();
	}
	
	/// <summary>
	/// Setting true plays the death sound, stops tumbling and zeroes both velocities. Setting false
	/// has no side effects. PlayerUpdate stops reading input while died is true.
	/// </summary>
	public bool died
	{
		get {return _died;}
		set {
			_died = value;
			if (_died)
			{
				PlayClipOnce(soundData.hero_death, soundData.hero_deathVolume);
				tumbling = false;
				SetVerticalVelocity(0);
				SetHorizontalVelocity(0);
			}
		}
	}
	
	/// <summary>
	/// Time.time when the current skyjump began.
	/// </summary>
	public float skyfall;
	private bool _skyjump;
	
	/// <summary>
	/// Starting a skyjump releases any press; PlayerUpdate queues no input while it lasts.
	/// </summary>
	public bool skyjump
	{
		get {return _skyjump;}
		set {
			_skyjump = value;
			if (_skyjump)
			{
				skyfall = Time.time;
				Untouch();
			}
		}
	}
	
	private bool _frozen;
	
	/// <summary>
	/// Freezing retracts a Gyro's chassis, shows and plays the ice overlay at speed 8, releases
	/// touch and pauses every part animation. PlayerFixedUpdate then counts taps to break free.
	/// Unfreezing hides the overlay, plays the ice bang and resumes the animations. The head
	/// returns to clip 0 only if the player is not also cold.
	/// </summary>
	public bool frozen
	{
		get {return _frozen;}
		set {
			_frozen = value;
			if (_frozen) 
			{
				if (vehicleType == VehicleType.Gyro)
					((Gyro)vehicle).RetractChassis();
				if (vehicle.frozen) 
				{
					vehicle.frozen.gameObject.active = true;
					vehicle.frozen.animSpeed = 8;
					vehicle.frozen.anim.Play();
				}
				Untouch();
				PlayClipOnce(soundData.frozen, soundData.frozenVolume);
                GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Frozen, 0.3f);
				if (vehicleType != VehicleType.Rocket)
                	vehicle.head.clip = 6;
				if (vehicle.head)
					vehicle.head.anim.Pause();
				if (vehicle.body)
					vehicle.body.anim.Pause();
				if (vehicle.cloak)
					vehicle.cloak.anim.Pause();
				if (vehicle.rotor && vehicle.rotor.anim)
					vehicle.rotor.anim.Pause();
				if (vehicle.planeRotor && vehicle.planeRotor.anim)
					vehicle.planeRotor.anim.Pause();
				if (vehicle.box3Trail && vehicle.box3Trail.anim)
					vehicle.box3Trail.anim.Pause();
				if (vehicle.ornWingF)
                    vehicle.ornWingF.anim.Pause();
                if (vehicle.ornWingB)
                    vehicle.ornWingB.anim.Pause();
                if (vehicle.ornWing1F)
                    vehicle.ornWing1F.anim.Pause();
                if (vehicle.ornWing1B)
                    vehicle.ornWing1B.anim.Pause();
                if (vehicle.ornWing2F)
                    vehicle.ornWing2F.anim.Pause();
                if (vehicle.ornWing2B)
                    vehicle.ornWing2B.anim.Pause();
                if (vehicle.ornWing3F)
                    vehicle.ornWing3F.anim.Pause();
                if (vehicle.ornWing3B)
                    vehicle.ornWing3B.anim.Pause();
                if (vehicle.ornSolar1F)
                    vehicle.ornSolar1F.anim.Pause();
                if (vehicle.ornSolar1B)
                    vehicle.ornSolar1B.anim.Pause();
                if (vehicle.ornSolar2F)
                    vehicle.ornSolar2F.anim.Pause();
                if (vehicle.ornSolar2B)
                    vehicle.ornSolar2B.anim.Pause();
			}
			else
			{
				// The frozen overlay's frames also track how many break-free taps are left (see
				// PlayerFixedUpdate).
				if (vehicle.frozen)
					vehicle.frozen.gameObject.active = false;

                PlayEffect(crushEffectIceBang);
				if (vehicle.head)
					vehicle.head.anim.Resume();

				if (vehicle.body)
					vehicle.body.anim.Resume();
				if (vehicle.cloak)
					vehicle.cloak.anim.Resume();
				if (vehicle.rotor && vehicle.rotor.anim)
					vehicle.rotor.anim.Resume();
				if (vehicle.planeRotor && vehicle.planeRotor.anim)
					vehicle.planeRotor.anim.Resume();
				if (vehicle.box3Trail && vehicle.box3Trail.anim)
					vehicle.box3Trail.anim.Resume();
				// The cold state keeps its own head clip, so it is not reset here.
				if (!cold && vehicleType != VehicleType.Rocket && vehicle.head)
					vehicle.head.clip = 0;
				if (vehicle.ornWingF)
                    vehicle.ornWingF.anim.Resume();
                if (vehicle.ornWingB)
                    vehicle.ornWingB.anim.Resume();
                if (vehicle.ornWing1F)
                    vehicle.ornWing1F.anim.Resume();
                if (vehicle.ornWing1B)
                    vehicle.ornWing1B.anim.Resume();
                if (vehicle.ornWing2F)
                    vehicle.ornWing2F.anim.Resume();
                if (vehicle.ornWing2B)
                    vehicle.ornWing2B.anim.Resume();
                if (vehicle.ornWing3F)
                    vehicle.ornWing3F.anim.Resume();
                if (vehicle.ornWing3B)
                    vehicle.ornWing3B.anim.Resume();
                if (vehicle.ornSolar1F)
                    vehicle.ornSolar1F.anim.Resume();
                if (vehicle.ornSolar1B)
                    vehicle.ornSolar1B.anim.Resume();
                if (vehicle.ornSolar2F)
                    vehicle.ornSolar2F.anim.Resume();
                if (vehicle.ornSolar2B)
                    vehicle.ornSolar2B.anim.Resume();
			}
		}
	}

	/// <summary>
	/// Time.time when the cold state began. PlayerFixedUpdate ignores input for a while after it.
	/// </summary>
	public float coldStart;

	/// <summary>
	/// Entering the cold state fires the stratosphere event, shows the tutorial, plays the
	/// ice-trail bang and a random fall clip, starts the cosmos trail and releases touch. Leaving
	/// it stops the trail and restores the head clip unless the player is frozen.
	/// </summary>
	public bool cold
	{
		get {return _cold;}
		set {
			_cold = value;
			if (_cold)
			{
				Game.TriggerPlayerGoingToStratosphere();
                GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Colden, 0.5f);
                PlayEffect(crushEffectIceTrailBang);
				if (soundData.hero_fall.Length > 0)
				{
					// The integer Random.Range excludes its upper bound, so i is a valid index
					// into hero_fall. hero_fallVolume must be at least as long.
					int i = UnityEngine.Random.Range(0, soundData.hero_fall.Length);
					PlayClipOnce(soundData.hero_fall[i], soundData.hero_fallVolume[i]);
				}
				coldStart = Time.time;
				_cosmosTrailCache.Enable();
				Untouch();
				if (vehicleType != VehicleType.Rocket && vehicle.head)
					vehicle.head.clip = 6;
			} 
			else
			{
				_cosmosTrailCache.Disable();
				if (!frozen && vehicleType != VehicleType.Rocket && vehicle.head)
					vehicle.head.clip = 0;
			}
		}
    }
	
	/// <summary>
	/// Velocity state kept between calls for Mathf.SmoothDampAngle during tumble recovery.
	/// </summary>
	private float _currentAngleVelocity;
	/// <summary>
	/// Altitude from the previous fixed step, used to detect falling through 25 units.
	/// </summary>
	private float prevAlt;
	
	/// <summary>
	/// Each physics step drains the input queue and runs every state through the cold, frozen,
	/// tumbling and timing filters before the vehicle sees it. It then updates the vehicle, expires
	/// the half-rocket, spins or straightens the player, regenerates energy, updates trails and
	/// reports height, takeoff, landing and distance.
	/// </summary>
	public void PlayerFixedUpdate()
	{
		if (paused) return;
		
		RefreshAltitude();
		
		// The lightning effect ends after 0.8 s, in addition to the animation-complete callback.
		if (_bolt && Time.time - _boltStart >= 0.8f) 
		{ 
			ThunderboltEnd(null, 0);
		}
		
		// A step with no new edge gets a steady held or idle state from the last touchFlag.
		if (input.Count == 0)
			input.Enqueue(touchFlag?InputState.touched:InputState.untouched);

		// Every queued state is handled in this step, so a press and release within one frame are
		// both delivered.
		while (input.Count > 0)
		{
			inputState = input.Dequeue();
			
			// While rising in the cold state, input is ignored for coldStartingTime ×
			// verticalVelocity seconds. For example, 0.05 × 20 gives 1 s.
			if(cold && !tumbling && verticalVelocity > 0 && Time.time - coldStart < param.coldStartingTime*verticalVelocity)
			{
                inputState = InputState.untouched;
			}
			else if (frozen && !tumbling)
			{
				// Each press while frozen counts toward frozenTap (3 in kid mode) and costs
				// frozenTapEnergy. The ice frame shows 4 minus the count, so with frozenTap 3, the
				// first tap shows frame 3 and the third tap unfreezes.
				if (inputState == InputState.touch)
				{
	                _tapsForFreedom++;
	                PlayEffect(crushEffectIceBangSmall);
					PlayClipOnce(soundData.crashIce, soundData.crashIceVolume);
                    energy -= param.frozenTapEnergy;
					if (_tapsForFreedom >= ((GameManager.isActiveKidMode) ? 3 : param.frozenTap))
	                {
	                    _tapsForFreedom = 0;
	                    frozen = false;
	                }
					else if (vehicle.frozen)
					{
						vehicle.frozen.anim.Stop();
						vehicle.frozen.anim.SetFrame(4 - _tapsForFreedom);
					}
				}
				// Frozen input never reaches the vehicle; it always becomes idle.
				inputState = InputState.untouched;
			}

			// While tumbling, presses only rotate the player by 25 degrees, cost tumbleTapEnergy
			// and count toward tapsForFreedom. Reaching it ends the tumble and returns control,
			// and no state is passed to the vehicle.
			if (tumbling)
			{
				if (frozen)
                {
                    if (inputState == InputState.touch)
                    {
                        _tapsForFreedom++;
                        transform.Rotate(25.0f * Vector3.forward);
                        PlayEffect(crushEffectIceBangSmall);
						PlayClipOnce(soundData.crashIce, soundData.crashIceVolume);
                        energy -= param.tumbleTapEnergy;
                        if (_tapsForFreedom >= ((GameManager.isActiveKidMode) ? 3 : param.tapsForFreedom))
                        {
                            frozen = false;
                            Game.TriggerPlayerReturnControl();
                            tumbling = false;
                            _tapsForFreedom = 0;
                            Game.TriggerTipScreenHide();
                        }
						else if (vehicle.frozen)
						{
							vehicle.frozen.anim.Stop();
							vehicle.frozen.anim.SetFrame(4 - _tapsForFreedom);
						}
                    }
                }
                else if (inputState == InputState.touch)
                {
                    _tapsForFreedom++;
                    transform.Rotate(25.0f * Vector3.forward);
                    energy -= param.tumbleTapEnergy;
                    if (_tapsForFreedom >= ((GameManager.isActiveKidMode) ? 3 : param.tapsForFreedom))
                    {
                        Game.TriggerPlayerReturnControl();
                        tumbling = false;
                        _tapsForFreedom = 0;
                        Game.TriggerTipScreenHide();
                    }
                }
			}
			else
			{
				// The minimum-press gate: after a press, every state is turned into touched until
				// jumpTimeMin has passed. With jumpTimeMin 0.2, a release at 5.05 after a press at
				// 5.0 is held until 5.2, and the transition table below then delivers it as
				// untouch.
				if (touchMinTimeReached) //прошло мин время
				{
					if(inputState == InputState.touch)
					{
						touchMinTimeReached = false;
					}
				}
				else
				{
					if (Time.time - lastTouch < vehicle.param.jumpTimeMin)
					{
						inputState = InputState.touched;
					}
					else
					{
						touchMinTimeReached = true;
					}
				}
				
				// When the gate is idle, a release or hold without a new press becomes idle. Once
				// armed by a press, it forces a release when forceOnJumpTime has passed since that
				// press.
				if (touchMaxTimeReached)
				{
					if(inputState == InputState.touch)
					{
						touchMaxTimeReached = false;
					}
					if(inputState == InputState.untouch || inputState == InputState.touched)
					{
						inputState = InputState.untouched;
					}
				}
				else
				{
					if (Time.time - lastTouch >= vehicle.param.forceOnJumpTime)
					{
						inputState = InputState.untouch;
						touchMaxTimeReached = true;
					}
				}
				
				// Adds any missing edge. A hold after idle or after a release becomes a press, and
				// idle after a hold or press becomes a release, so the vehicle always gets Touch
				// before Touched and Untouch before Untouched.
				if (inputState == InputState.untouched && prevInputState == InputState.touched)
                    inputState = InputState.untouch;
                else if (inputState == InputState.touched && prevInputState == InputState.untouched)
                    inputState = InputState.touch;
                else if (inputState == InputState.untouched && prevInputState == InputState.touch)
                    inputState = InputState.untouch;
                else if (inputState == InputState.touched && prevInputState == InputState.untouch)
                    inputState = InputState.touch;
				switch (inputState)
				{
				case InputState.touch:
					Touch();
					break;
				case InputState.touched:
					Touched();
					break;
				case InputState.untouch:
					Untouch();
					break;
				case InputState.untouched:
					Untouched();
					break;
				}
			}
		}
		
		// Runs after the input is delivered, so the vehicle's update sees this step's touch calls.
		vehicle.VehicleLateUpdate();

		// Falling through 25 units of altitude without a chassis plays the fall animation and a
		// random fall clip, except for Rocket and Hover. The head keeps its cold or frozen clip.
		if (vehicle.body && vehicle.head && prevAlt >= 25 && altitude < 25 && verticalVelocity < 0 && 
            vehicle.chassis == null && vehicleType != VehicleType.Rocket && vehicleType != VehicleType.Hover) 
		{
			vehicle.body.clip = 4;
			if (!cold && !frozen)
				vehicle.head.clip = 4;
			if (soundData.hero_fall.Length > 0) 
			{
				int i = UnityEngine.Random.Range(0, soundData.hero_fall.Length);
				PlayClipOnce(soundData.hero_fall[i], soundData.hero_fallVolume[i]);
			}
		}
		prevAlt = altitude;
		
		// The half-rocket ends by switching straight to Gyro, without the vehicleType setter's
		// events. afterHalfRocket then stays set.
		if (halfRocket && Time.time - halfRocketStart > halfRocketTime) 
		{
			halfRocket = false;
			_setVehicle(VehicleType.Gyro);
			afterHalfRocket = true;
		}
		
		// The cosmos trail is not parented to the player, so it is moved to the player's position
		// on each step while active.
		if (_cosmosTrailCache.GameObject.active) 
		{
			_cosmosTrailCache.GameObject.transform.position = transform.position;
		}
		
		if (tumbling) 
		{
			// Spins the player's own transform by tumbleRotateSpeed degrees per step, about the
			// negative z axis.
			transform.Rotate(-tumbleRotateSpeed * Vector3.forward);
		}
		
		// Eases the z rotation back to 0 with a 0.1 s smoothing time. When a step changes it by
		// under 0.01 degrees, the player snaps upright, a Gyro's z rotation is unfrozen and,
		// unless the player has won, the vehicle is rebuilt through _setVehicle.
		if (tumbleRecovering && !dying && !died && !win)
		{
			Vector3 targetRotation = Quaternion.identity.eulerAngles;
			Vector3 playerRotation = transform.rotation.eulerAngles;
			
			float newAngle = Mathf.SmoothDampAngle(playerRotation.z, targetRotation.z, 
			                                       ref _currentAngleVelocity, 0.1f); 
			
			if(System.Math.Abs(playerRotation.z - newAngle) < 0.01)
			{
				_currentAngleVelocity = 0f;
				tumbleRecovering = false;
				if (vehicleType == VehicleType.Gyro)
				{
					vehicle.vehi.rigid.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY; 					//gyro freeze translation by z and rotation by x and y
				}
				if (!win)
				{
					_setVehicle(_vehicleType);
				}
				transform.rotation = Quaternion.identity;
				vehicle.transform.rotation = Quaternion.identity;
			}
			else
			{
				transform.rotation = Quaternion.Euler(0f, 0f, newAngle);
			}
		}
		
		// Fires only when the whole-number part of altitude changes: 9.8 to 10.1 fires, but 10.1
		// to 10.9 does not. The value sent is altitude divided by maxAltitude.
		if((int)prevAltitude != (int)altitude)
		{
			Game.TriggerPlayerChangeHeight(altitude / vehicle.param.maxAltitude);
		}
		
		// Energy regeneration is a fixed amount per physics step, so the rate per second depends
		// on the fixed timestep.
		if (!win && !dying && !died)
			energy += vehicle.param.energyRegeneration;
		
		prevAltitude = altitude;
		_updateTrail();
		// A change in ground contact fires ride or fly. Because riseTime keeps being set while
		// grounded, it ends up holding the takeoff time.
		if(prevOnGround != onGround)
		{
			if(onGround)
			{
				Game.TriggerPlayerRide();
			}
			else
			{
				Game.TriggerPlayerFly();
				riseTime = Time.time;
			}
		}
		if(onGround)
		{
			riseTime = Time.time;
		}
		
		distanceTraveled = transform.position.x - startDistance;

		// Only whole units are reported, using rounded positions: going from 10.4 (rounds to 10)
		// to 11.6 (rounds to 12) reports 2. A zero or negative difference reports nothing.
		int difference = Mathf.RoundToInt(distanceTraveled) - Mathf.RoundToInt(prevDistance);
		if(difference > 0)
		{
			Game.TriggerPlayerChangeTravelDistance(difference);
		}
		prevDistance = distanceTraveled;
		prevOnGround = onGround;
		
		// When energy hits zero, medicine is tried automatically once per run, even if the attempt
		// only opens the shop.
		if(!medicineTried && !medicineUsed && _energy <= 0)
		{
			medicineTried = true;
			UseMedicine();
		}
	}

	/// <summary>
	/// The ground point directly below the player, written by RefreshAltitude; SpawnCrash also
	/// places effects there.
	/// </summary>
	[NonSerialized]
	public Vector3 intersection;
	[NonSerialized]
	public PhaseGenerated phase;
	[NonSerialized]
	public StageGenerated stage;
	[NonSerialized]
	public Ground ground;
	/// <summary>
	/// An older ground sample used for the slope. It moves forward only once the new sample is more
	/// than 0.1 units ahead.
	/// </summary>
	private Vector3 prevIntersection;
	/// <summary>
	/// The player's world height and the world height of the altitude ceiling (reference height
	/// plus the vehicle's maxAltitude).
	/// </summary>
	public float refAltitude;
	public float refMaxAltitude;

    /// <summary>
    /// Samples the ground under the player's x, updates stage and phase, and pushes the player up
    /// out of the ground. It then computes altitude and slope and updates the viewport position.
    /// The push is skipped while dying, so a dying player can fall through.
    /// </summary>
    internal void RefreshAltitude()
    {
        altitude = 10f;

        PhaseGenerated newPhase;
        StageGenerated newStage;

        // altitude was reset to 10 just above; from here on it is recomputed from the new
        // intersection.
        ground = Game.instance.GetGroundPositionAndNormalAt(transform.position.x, ref intersection, ref normal, out newPhase, out newStage, false, false);
        if (newStage != null && !demoMode)
        {
            stage = newStage;
            stageType = stage.stage.stageType;
        }
        // Leaving a phase fires its completion event. The first phase found only gets recorded.
        if (newPhase != phase)
        {
            if (phase != null)
                Game.TriggerPlayerCompletePhase(phase.phase.uiPhaseType);
            phase = newPhase;
        }

        if (!dying)
        {
            // A hover is kept at least 1 unit above the ground point.
            if (vehicleType == VehicleType.Hover) 
			{
				if (vehicle.vehi.transform.position.y < intersection.y + 1.0f) 
				{
					transform.Translate(Vector3.up * (intersection.y + 1.0f - vehicle.vehi.transform.position.y));
				}
			}
            else if (vehicle.chassis != null && vehicle.chassis != vehicle.chassisPogo)
            {
                // A wheel chassis is measured at its wheel collider and any other chassis at its
                // own transform. Either is lifted back to ground level if it dips below.
                if (vehicle.chassis == vehicle.chassisWheel)
                {
                    if (vehicle.wheelCol.transform.position.y < intersection.y)
                        transform.Translate(Vector3.up * (intersection.y - vehicle.wheelCol.transform.position.y));
                }
                else
                if (vehicle.chassis.transform.position.y < intersection.y)
                    transform.Translate(Vector3.up * (intersection.y - vehicle.chassis.transform.position.y));
            }
			// plane over ground
            else if (rigidGround == false)
            {
				// With rigidGround false, the player's origin is kept at or above the ground
				// point.
				if (transform.position.y < intersection.y)
				{
	                transform.Translate(Vector3.up * (intersection.y - transform.position.y));
				}
            }
			else if (transform.position.y < intersection.y - 3f) {
                // With rigidGround true, the player may sink up to 3 units below the ground before
                // being snapped back to it.
                transform.Translate(Vector3.up * (intersection.y - transform.position.y));
            }
        }
		
		altitude = transform.position.y - intersection.y;
		// If the ground sample has not moved forward, the slope counts as flat. Otherwise it is
		// the arctangent of the secant: samples at (1, 0) and (2, 1) give 45 degrees.
		if (intersection.x - prevIntersection.x < 0.00001f) 
		{
			groundAngle = 0f;
		} 
		else 
		{
			groundAngle = Mathf.Atan((prevIntersection.y - intersection.y)/(prevIntersection.x - intersection.x)) * 180f / Mathf.PI;
		}

		// The reference point stays put until the sample is more than 0.1 units ahead, so
		// successive steps measure against the same older point.
		if (intersection.x - prevIntersection.x > 0.1f)
			prevIntersection = intersection;
		
		playerAltitude = transform.position.y - intersection.y;
		groundY = intersection.y;
		
		// Touching the ground or being below the ground point counts as altitude 0 for gameplay.
		if(altitude < 0 || onGround)
			altitude = 0;

		ViewportPosition = Camera.mainCamera.WorldToViewportPoint(transform.position);
		
		refAltitude = transform.position.y;
		// refMaxAltitude moves with Game.instance.ReferenceHeight.
		refMaxAltitude = Game.instance.ReferenceHeight + vehicle.param.maxAltitude;
	}

    /// <summary>
    /// Returns the chance that an obstacle hit destroys the obstacle, trying rules in a fixed
    /// order. Win gives 0. A half-rocket, overspeed (which costs 10 speed), underspeed, an airplane
    /// flying over, an armor charge, a rocket's first three hits and tumbling all give 1. Otherwise
    /// the vehicle's chance for that obstacle type is returned, or 0 for any other type.
    /// </summary>
    public float GetChanceOfDestroyObject(BaseObstacle.Obstacle obstacleType)
    {
        if (win)
            return 0f;
        // half rocket
        if (halfRocket || afterHalfRocket)
        {
            // Stays 1 after the half-rocket ends, because afterHalfRocket remains set.
            return 1;
        }
        // Rockets are exempt from the overspeed rule; each overspeed hit takes 10 off horizontal
        // speed.
        if (vehicleType != VehicleType.Rocket && horizontalVelocity > vehicle.param.maxVelocity)
        {
            AddHorizontalVelocity(-10);
            return 1;
        }
        // Going slower than the minimum also destroys the obstacle.
        if (horizontalVelocity < vehicle.param.minVelocity)
        {
            return 1;
        }
        // An airplane whose flyingOver flag is set destroys the obstacle.
        if (vehicleType == VehicleType.Airplane && vehicle.flyingOver)
        {
            return 1;
        }
	
	    // Each hit uses up one armor charge; the shield is hidden when the last one is used.
	    if (armorCount > 0)
	    {
	    	armorCount--;
	    	if (armorCount == 0 && vehicle.shield)
	    		vehicle.shield.gameObject.active = false;
	        return 1;
	    }

        // A rocket absorbs three hits. Each one raises crushCount and may switch the rest clip,
        // and the second hit turns on the smoke.
        if (vehicleType == VehicleType.Rocket)
        {
            Rocket theVehicle = (Rocket)vehicle;
            if (theVehicle.crushCount < 3)
            {
                theVehicle.crushCount++;
                // The clip changes only when crushCount + 1 falls within Rocket.ClipType.crush1 to
                // crush2.
                if (theVehicle.crushCount + 1 >= (int)Rocket.ClipType.crush1 && 
					theVehicle.crushCount + 1 <= (int)Rocket.ClipType.crush2)
                    theVehicle.rocketRest.clip = theVehicle.crushCount;
                if (theVehicle.crushCount == 2)
                    theVehicle.smoke.gameObject.active = true;
                return 1;
            }
        }

        // tumbling
        if (_tumbling)
        {
            // A tumbling player destroys every obstacle it hits.
            return 1;
        }

		float result = 0f;
        switch (obstacleType)
        {
            case BaseObstacle.Obstacle.Fly:
                result = vehicle.param.chanceToDestroyFly;
                break;
            case BaseObstacle.Obstacle.Ground:
                result = vehicle.param.chanceToDestroyGround;
				break;
            case BaseObstacle.Obstacle.Cloud:
                result = vehicle.param.chanceToDestroyCloud;
				break;
        }
        
        return result;
	}
	
	private bool _tornadoMode; 
	/// <summary>
	/// Turning tornado mode on retracts a Gyro's chassis, hides the body's children while keeping
	/// the body object active on clip 3, and zeroes constant forces. Turning it off resets z to
	/// 0.001, releases touch, pushes the chassis out, reactivates the body tree and restores clip
	/// 0.
	/// </summary>
	public bool tornadoMode
	{
		get {return _tornadoMode;}
		set {
			_tornadoMode = value;
			if (value)
			{
				if (vehicleType == VehicleType.Gyro)
					((Gyro)vehicle).RetractChassis();
				vehicle.body.gameObject.SetActiveRecursively(false);
				vehicle.body.gameObject.active = true;
				vehicle.body.clip = 3;

				if (vehicle.vehi.constantForce != null)
				{
					vehicle.vehi.constantForce.force = Vector3.zero;
					vehicle.vehi.constantForce.relativeForce = Vector3.zero;
				}
			}
			else
			{
				Vector3 loc = transform.position;
				loc.z = 0.001f;
				transform.position = loc;
				Untouch();
				if (vehicleType == VehicleType.Gyro)
					((Gyro)vehicle).PushChassis();
				vehicle.body.gameObject.SetActiveRecursively(true);
				vehicle.body.clip = 0;
			}
		}
	}
	
	/// <summary>
	/// Fires the absorption event and, if the vehicle has light4, plays its animation.
	/// </summary>
	public void ThunderAbsorb()
	{
		Game.TriggerPlayerThunderAbsorption();
		if (vehicle.light4)
			vehicle.light4.anim.Play();
	}

	private bool _bolt;

	/// <summary>
	/// True between Thunderbolt and ThunderboltEnd.
	/// </summary>
	public bool bolt 
	{
		get {return _bolt;}
	}
	
	private float _boltStart;
	/// <summary>
	/// Plays body clip 2 at speed 24 with the cloak, head, hands and thrower hidden. The end is
	/// registered as the animation-complete callback, and PlayerFixedUpdate also ends it after 0.8
	/// s.
	/// </summary>
	public void Thunderbolt()
	{
		_boltStart = Time.time;
		vehicle.body.clip = 2;
		vehicle.body.animSpeed = 24;
		if (vehicle.cloak != null)
			vehicle.cloak.renderer.enabled = false;
		if (vehicle.head != null)
			vehicle.head.renderer.enabled = false;
		if (vehicle.hand1 != null)
			vehicle.hand1.renderer.enabled = false;
		if (vehicle.hand2 != null)
			vehicle.hand2.renderer.enabled = false;
		if (vehicle.hand3 != null)
			vehicle.hand3.renderer.enabled = false;
		if (vehicle.hand4 != null)
			vehicle.hand4.renderer.enabled = false;
		if (vehicle.hand5 != null)
			vehicle.hand5.renderer.enabled = false;
		if (vehicle.thrower != null)
			vehicle.thrower.renderer.enabled = false;
		_bolt = true;
		vehicle.body.anim.animationCompleteDelegate = ThunderboltEnd;
	}		
	
	/// <summary>
	/// The signature matches the tk2d completion delegate; other callers pass null and 0. Each call
	/// shows the hidden renderers again and returns the body to clip 0, whether or not the effect
	/// is still running.
	/// </summary>
	public void ThunderboltEnd(tk2dAnimatedSprite sprite, int clipId)
	{
		if (vehicle.cloak != null)
			vehicle.cloak.renderer.enabled = true;
		if (vehicle.head != null)
			vehicle.head.renderer.enabled = true;
		if (vehicle.hand1 != null)
			vehicle.hand1.renderer.enabled = true;
		if (vehicle.hand2 != null)
			vehicle.hand2.renderer.enabled = true;
		if (vehicle.hand3 != null)
			vehicle.hand3.renderer.enabled = true;
		if (vehicle.hand4 != null)
			vehicle.hand4.renderer.enabled = true;
		if (vehicle.hand5 != null)
			vehicle.hand5.renderer.enabled = true;
		if (vehicle.thrower != null)
			vehicle.thrower.renderer.enabled = true;
		vehicle.body.clip = 0;
		_bolt = false;
	}	

	/// <summary>
	/// Viewport of the player
	/// Use this to save resources
	/// </summary>
	/// <value>The view port position.</value>
	public Vector3 ViewportPosition {
		get { return _viewPortPosition;}
		set { _viewPortPosition = value;}
	}
			
	/// <summary>
	/// Each call toggles the pause. Pausing stores and zeroes the player's velocities, freezes all
	/// its constraints and does the same for every live attached part, pausing part animations.
	/// Resuming restores the stored values. The horizontalVelocity and verticalVelocity fields are
	/// zeroed on pause and not restored.
	/// </summary>
	public void Suspend(bool unlinkCamera = true)
	{
		paused = !paused;
			
		if (paused)
		{
			if (unlinkCamera) linkedCamera = false;
			
			savedVelocity = rigidbody.velocity;
			rigidbody.velocity = Vector3.zero;
			horizontalVelocity = 0;
			verticalVelocity = 0;
			savedAngularVelocity = rigidbody.angularVelocity;
			rigidbody.angularVelocity = Vector3.zero;
			savedConstrain = rigidbody.constraints;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		else
		{
	    	linkedCamera = true;
			// A stored value of 0 (RigidbodyConstraints.None) is not written back.
			if (savedConstrain != 0)
				rigidbody.constraints = savedConstrain;
			rigidbody.velocity = savedVelocity;
			rigidbody.angularVelocity = savedAngularVelocity;
		}
	
		// Parts that are deleted, detached or without a rigidbody keep their physics. Every part
		// with an animation is paused or resumed regardless.
		foreach (Part p in vehicle.parts)
		{
			if (p && !p.deleted && !p.detached && p.rigid)
			{
				if (paused)
				{
					p.savedVelocity = p.rigidbody.velocity;
					p.rigid.velocity = Vector3.zero;
					p.savedAngularVelocity = p.rigid.angularVelocity;
					p.rigid.angularVelocity = Vector3.zero;
					p.savedConstrain = p.rigid.constraints;
					p.rigid.constraints = RigidbodyConstraints.FreezeAll;
				}
				else
				{
					if (p.savedConstrain != 0)
						p.rigid.constraints = p.savedConstrain;
					p.rigid.velocity = p.savedVelocity;
					p.rigid.angularVelocity = p.savedAngularVelocity;
				}
			}
	    	
			if (p.anim)
			{
				if (paused)
				{
					p.anim.Pause();
				}
				else
				{
					p.anim.Resume();
				}
			}
		}
	}
	
	public bool demoMode;
	
	/// <summary>
	/// Each call toggles demo mode. It freezes and restores physics like Suspend, switches the main
	/// camera to orthographic size 10 centred on the player, and unlinks it. RefreshAltitude stops
	/// updating the stage while demo mode is on. It stores into the same fields as Suspend, so
	/// using both at once overwrites one set of stored values.
	/// </summary>
	public void DemoMode()
	{
		demoMode = !demoMode;
			
		if (demoMode)
		{
			savedVelocity = rigidbody.velocity;
			rigidbody.velocity = Vector3.zero;
			horizontalVelocity = 0;
			verticalVelocity = 0;
			savedAngularVelocity = rigidbody.angularVelocity;
			rigidbody.angularVelocity = Vector3.zero;
			savedConstrain = rigidbody.constraints;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		else
		{
	    	if (savedConstrain != 0)
				rigidbody.constraints = savedConstrain;
			rigidbody.velocity = savedVelocity;
			rigidbody.angularVelocity = savedAngularVelocity;
		}
	
		foreach (Part p in vehicle.parts)
		{
			if (p && !p.deleted && !p.detached && p.rigidbody)
			{
				if (demoMode)
				{
					p.savedVelocity = p.rigidbody.velocity;
					p.rigidbody.velocity = Vector3.zero;
					p.savedAngularVelocity = p.rigidbody.angularVelocity;
					p.rigidbody.angularVelocity = Vector3.zero;
					p.savedConstrain = p.rigidbody.constraints;
					p.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				else
				{
					if (p.savedConstrain != 0)
						p.rigidbody.constraints = p.savedConstrain;
					p.rigidbody.velocity = p.savedVelocity;
					p.rigidbody.angularVelocity = p.savedAngularVelocity;
				}
			}
		}

		if (demoMode)
		{
			loadFromShop = false;
			linkedCamera = false;
			Game.mainCamera.orthographic = true;
			Game.mainCamera.orthographicSize = 10f;
			
			Vector3 loc = Game.mainCamera.transform.position;
			loc.x = transform.position.x;
			loc.y = transform.position.y;
			Game.mainCamera.transform.position = loc;
		}
		else
		{
			Game.mainCamera.orthographic = false;
			linkedCamera = true;
			loadFromShop = true;
		}
	}
	
	/// <summary>
	/// These four helpers forward to the active vehicle; they do not write the horizontalVelocity
	/// or verticalVelocity fields.
	/// </summary>
	public void SetVerticalVelocity(float y)
	{
		vehicle.SetVerticalVelocity(y);
	}
	
	public void AddVerticalVelocity(float y, bool onlyRest = true)
	{
		vehicle.AddVerticalVelocity(y,onlyRest);
	}
	
	public void SetHorizontalVelocity(float x)
	{
		vehicle.SetHorizontalVelocity(x);
	}
	
	public void AddHorizontalVelocity(float x)
	{
		vehicle.AddHorizontalVelocity(x);
	}
}
