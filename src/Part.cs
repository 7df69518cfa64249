/*
 * Holds one piece of a player's vehicle: it builds its own physics, joints, sprites and animation
 * on demand, adds its stat modifier to the vehicle while enabled, and can break off. Subclasses
 * override Init to call SetPos and then the Set* builders they need. Each builder reuses a
 * component already on the object, or adds and configures a new one, so repeated calls do not
 * stack components. Detach tears a part and all its child parts out of the vehicle and turns them
 * into loose debris, which LateUpdate destroys ten seconds later. Hightlight and LateUpdate share
 * the pulse fields that drive a temporary flashing material.
 */
using UnityEngine;

public class Part : MonoBehaviour
{
	/// <summary>
	/// Per-part layout and physics settings; the builders read positions, collider, joint anchors
	/// and hinge limits from here, not from their own arguments.
	/// </summary>
	[System.Serializable]
	public class Param
	{
		public Vector3 position;
		public Vector3 localPosition;
		public Vector3 rotation;
		public Vector3 localRotation;
		public float size;
		public float mass;
		public RigidbodyConstraints constrain;
		public Vector3 hingeAnchor;
		public bool hingeUseLimit;
		public float hingeMin;
		public float hingeMax;
			public Vector3 colCenter;
			public float colRadius;
			public Vector3 charAnchor;
			public bool hingeUseSpring;
			public float hingeSpring;
			public float hingeDamper;
			public float hingeTargetPos;
	}
	
	//---------------------------------------------------------------
	
	public Param param;
	/// <summary>
	/// Stat bonus this part adds to vehicle.param; see AddModifier.
	/// </summary>
	public Vehicle.Param modifier;
	public SphereCollider sphereCollider;
	public FixedJoint joint;
		public CharacterJoint charJoint;
		public SpringJoint springJoint;
	public tk2dSprite sprite;
		public MonoBehaviour rest;
		public tk2dAnimatedSprite anim;
		public WheelCollider wheel;
	public Rigidbody rigid;
	public int _clip;
	public int[] clips;
	public float _animFps = 0;
	public Vector3 savedVelocity;
	public Vector3 savedAngularVelocity;
	public float savedAnimSpeed;
	public RigidbodyConstraints savedConstrain;
	public Vehicle vehicle;
	public Player player;
	public bool deleted;
	
	/// <summary>
	/// Set once by Detach; from then on LateUpdate counts down to destruction and OnTriggerStay
	/// stops reacting.
	/// </summary>
	public bool detached = false;
	public float detachTime = 0;
	public bool modifierAdded = false;
	
	/// <summary>
	/// Pulse state shared by Hightlight, LateUpdate and _stopHighlight; _highlightMaterial being
	/// non-null means a highlight is running.
	/// </summary>
	int _pulseCount;
	int _pulse;	
	float _elapsedTime;
	float _pulseTime;
	Material _originalMaterial;
	Material _highlightMaterial;

	/// <summary>
	/// The getter reports the clip id now playing, read back from the animated sprite when there is
	/// one. The setter takes an index into clips, not an id: with clips = {4, 9}, setting 1 stores
	/// 9 and plays clip 9 if the animation has that many clips. Without an animated sprite the
	/// value is stored as is.
	/// </summary>
	public int clip
	{
		get
		{
			if (anim != null)
			{
				_clip = anim.clipId;
			}

			return _clip;
		}

		set
		{
			if (anim != null)
			{
				if (value < clips.Length && _clip != clips [value])
				{
					// While boosting, the head keeps playing clips[7] and ignores other requests.
					if (!(this == vehicle.head && anim.clipId == clips[7] && vehicle.boost))
					{
						_clip = clips [value];
						if (_clip < anim.anim.clips.Length)
						{
							anim.Play (_clip);
						}
					}
				}
			}
			else
			{
				_clip = value;
			}
		}
	}

	/// <summary>
	/// Reads or writes the fps of the current clip in the animation data; without an animated
	/// sprite only the cached value changes.
	/// </summary>
	public float animSpeed
	{
		get 
		{
			if (anim != null)
			{
				_animFps = anim.anim.clips[clip].fps;
			}
			
			return _animFps; 
		}
		
		set 
		{
			if (anim != null)
			{
				anim.anim.clips[clip].fps = value;
			}
			
			_animFps = value; 
		}
	}
	
	/// <summary>
	/// Plain virtual values that subclasses may replace; PlaneRest maps runForce and liftForce onto
	/// its ConstantForce.
	/// </summary>
	public virtual float size {
		get;
		set;
	}

	public virtual float x { 
		get; 
		set; 
	}

	public virtual float y { 
		get; 
		set; 
	}

	public virtual float z { 
		get; 
		set; 
	}
	
	public virtual float runForce {
		get;
		set;
	}
	
	public virtual float liftForce {
		get;
		set;
	}

	/// <summary>
	/// Turns the part into loose debris that no longer belongs to the vehicle or player. Child
	/// parts are detached first, so the whole subtree falls off together.
	/// </summary>
	public void Detach()
	{
		GameManager.tutorialManager.ShowTutorialMessage(TutorialData.TutorialItem.TutorialTypes.Repare, 1f);
		
		_stopHighlight();
		
		// Children are copied into an array first because each detached child sets its parent to
		// null, which would change the hierarchy being enumerated.
		Transform[] children = new Transform[transform.childCount];
		int n = 0;
		foreach (Transform c in transform)
		{
			children[n++] = c;
		}
		
		foreach (Transform t in children)
		{
			Part child = t.gameObject.GetComponent<Part>();

			if (child)
			{
				child.Detach();
			}
		}
		
		// Must run before vehicle and modifier are cleared below, or the stat bonus would stay on
		// the vehicle.
		RemoveModifier();
		
		transform.tag = "Untagged";
		vehicle.parts.Remove (this);
		
		if (!rigidbody)
		{
			gameObject.AddComponent<Rigidbody>();
		}
		
		if (!collider)
		{
			gameObject.AddComponent<SphereCollider>();
		}
		
		// Only Z rotation stays free, so the debris spins within the 2D play plane.
		rigidbody.constraints = 
			RigidbodyConstraints.FreezeRotationX |
			RigidbodyConstraints.FreezeRotationY;

		// The integer overload of Random.Range returns 0 to 14, giving a random spin of up to 14
		// around Z.
		rigidbody.angularVelocity = new Vector3 (0, 0, Random.Range (0, 15));
		// Debris inherits the player's motion, with a vertical kick from -15 to 4.
		rigidbody.velocity = new Vector3 (player.horizontalVelocity, player.verticalVelocity + Random.Range (-15, 5), 0);
		transform.parent = null;

		// Hinged parts only lose their joint; other parts get a constant push of (5, -20, 0).
		if (hingeJoint)
		{
			hingeJoint.connectedBody = null;
			Destroy (hingeJoint);
		}
		else
		{
			if (!constantForce)
			{
				gameObject.AddComponent<ConstantForce>();
			}

			constantForce.force = new Vector3 (5, -20, 0);
		}

		detachTime = Time.time;
		detached = true;

		// References are dropped so that OnDisable, OnTriggerStay and the setters no longer touch
		// the vehicle or player through this part.
		modifier = null;
		param = null;
		sphereCollider = null;
		joint = null;
		charJoint = null;
		springJoint = null;

		sprite = null;
		wheel = null;
		clips = null;
		anim = null;
		rest = null;

		vehicle = null;
		player = null;

		// Inactive objects and parts carrying a WheelCollider are destroyed at once; all others
		// wait for the ten-second timer in LateUpdate.
		if (!gameObject.active || gameObject.GetComponent <WheelCollider>())
		{
			deleted = true;
			Destroy (gameObject);
		}
	}

	void LateUpdate () 
	{
		if (_highlightMaterial)
		{
			if (_elapsedTime < _pulseTime)
			{
				_elapsedTime += Time.deltaTime;
				
				// Each pulse ramps brightness from 0 to 1 over its first half and back to 0 over
				// its second. With _pulseTime 0.5, p is 0.25, so at 0.1 s c is 0.4 and at 0.4 s c
				// is 2 - 1.6 = 0.4.
				float p = _pulseTime * 0.5f;
				
				float c;
				
				if (_elapsedTime < p)
				{
					c = (_elapsedTime / p);
				}
				else
				{
					c = (2.0f - _elapsedTime / p);
				}
				
				_highlightMaterial.SetColor("_Color", new Color (c, c, c, 0));
			}
			else
			{
				// A pulse has ended; after _pulse of them the original material comes back and the
				// paused animation resumes.
				_elapsedTime = 0.0f;
				_pulseCount ++;
				
				if (_pulseCount >= _pulse)
				{
					_stopHighlight();

					if (anim)
					{
						anim.Resume();
					}
				}				
			}
		}

		// Detached debris removes itself ten seconds after Detach.
		if (detached && Time.time - detachTime > 10)
		{
			deleted = true;
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// An animated sprite takes priority over a static one; with neither, nothing changes.
	/// </summary>
	public void SetSpriteSize (float s)
	{
		if (anim != null)
		{
			anim.scale = new Vector3 (s, s, s);
		}
		else
		if (sprite != null)
		{
			sprite.scale = new Vector3 (s, s, s);
		}
	}
	
	/// <summary>
	/// The modifierAdded flag keeps the bonus from being added twice or removed when it was never
	/// added, so OnEnable and OnDisable can call these freely.
	/// </summary>
	public void AddModifier ()
	{
		if (!modifierAdded && modifier != null && vehicle != null)
		{
			modifierAdded = true;
			modifier.AddTo (vehicle.param);
		}
	}
	
	public void RemoveModifier ()
	{
		if (modifierAdded && modifier != null && vehicle != null)
		{
			modifierAdded = false;
			modifier.SubTo (vehicle.param);
		}
	}

	void OnEnable ()
	{
		AddModifier();
	}

	void OnDisable ()
	{	
		RemoveModifier();
	}		
	
	/// <summary>
	/// Places the part at param.localPosition times the player's global scale and applies
	/// param.localRotation.
	/// </summary>
	public void SetPos (float x_ = 0, float y_ = 0, float z_ = 0, float angle_ = 0, float yAngle = 0, float xAngle = 0)
	{
		transform.localPosition = param.localPosition * player.param.globalScale;
		transform.localRotation = Quaternion.Euler (param.localRotation);
	}
	
	/// <summary>
	/// Only a newly added Rigidbody is configured, with mass and constraints taken from param; an
	/// existing one is just cached in rigid.
	/// </summary>
	public void SetRigid (
		float mass = 0.1f,
		bool freezeRotate = false,
		bool useGravity = true,
		CollisionDetectionMode colMode = CollisionDetectionMode.ContinuousDynamic)
	{
		rigid = rigidbody;
		
		if (!rigid)
		{
			rigid = transform.gameObject.AddComponent<Rigidbody>();
			rigid.mass = param.mass;
			rigid.drag = 0;
			rigid.angularDrag = 0;
			
			rigid.useGravity = useGravity;
			rigid.collisionDetectionMode = colMode;
			rigid.constraints = param.constrain;
		}
	}
	
	/// <summary>
	/// The values are applied only when a new ConstantForce is added; an existing one keeps its
	/// current force.
	/// </summary>
	public void SetForce (Vector3 torque = new Vector3 (), Vector3 force = new Vector3 (), Vector3 relative = new Vector3 ())
	{
		if (!constantForce)
		{
			transform.gameObject.AddComponent<ConstantForce>();
			constantForce.torque = torque;
			constantForce.force = force;
			constantForce.relativeForce = relative;
		}
	}
	
	public void SetHinge (
		Vector3 anchor = new Vector3 (), 
		bool useLimit = false,
		float min = 0,
		float max = 0,
		bool useMotor = false,
		float targetVelocity = 0,
		float force = 0,
		bool freeSpin = false,
		Vector3 axis = new Vector3 (),
		MonoBehaviour secondRest = null)
	{
		if (!hingeJoint)
		{
			transform.gameObject.AddComponent<HingeJoint>();
			hingeJoint.anchor = player.param.globalScale * param.hingeAnchor;
			// A zero axis counts as unset and falls back to the Z axis.
			hingeJoint.axis = axis == new Vector3() ? Vector3.forward : axis;
			hingeJoint.useLimits = param.hingeUseLimit;
			hingeJoint.limits = new JointLimits() { min = param.hingeMin, max = param.hingeMax};
			hingeJoint.useSpring = param.hingeUseSpring;
			hingeJoint.spring = new JointSpring() { spring = param.hingeSpring, damper = param.hingeDamper, targetPosition = param.hingeTargetPos};
			hingeJoint.motor = new JointMotor() { force = force, freeSpin = freeSpin, targetVelocity = targetVelocity };
			hingeJoint.useMotor = useMotor;
			
			hingeJoint.gameObject.active = false;
			hingeJoint.gameObject.active = true;
		}

		// Without secondRest, the joint connects to the nearest Rigidbody found from rest upward;
		// rest or one of its ancestors must have one, because the loop has no other stop.
		if (secondRest == null)
		{
			Transform parent = rest.transform;
			while (!parent.rigidbody)
			{
				parent = parent.transform.parent;
			}

			hingeJoint.connectedBody = parent.rigidbody;
		}
		else
		{
			hingeJoint.connectedBody = secondRest.rigidbody;
		}
	}
	
	/// <summary>
	/// Adds a CharacterJoint anchored at param.charAnchor scaled by the global scale, then connects
	/// it as SetHinge does.
	/// </summary>
	public void SetCharJoint (Vector3 anchor = new Vector3 (), MonoBehaviour secondRest = null)
	{
		charJoint = transform.GetComponent <CharacterJoint>();

		if (!charJoint)
		{
			charJoint = transform.gameObject.AddComponent<CharacterJoint>();
			charJoint.anchor = player.param.globalScale * param.charAnchor;
			charJoint.axis = Vector3.forward;
			charJoint.swingAxis = Vector3.forward;
		}
		
		if (secondRest == null)
		{
			Transform parent = rest.transform;
			while (!parent.rigidbody)
			{
				parent = parent.transform.parent;
			}
		
			charJoint.connectedBody = parent.rigidbody;
		}
		else
		{
			charJoint.connectedBody = secondRest.rigidbody;
		}
	}
	
	/// <summary>
	/// Unlike the other joints, the anchor comes from the argument; spring 100, damper 10 and a
	/// 0.001 maximum distance keep the two bodies almost locked together.
	/// </summary>
	public void SetSpringJoint (Vector3 anchor = new Vector3 (), MonoBehaviour secondRest = null)
	{
		springJoint = transform.GetComponent <SpringJoint>();
		
		if (!springJoint)
		{
			springJoint = transform.gameObject.AddComponent <SpringJoint>();
			springJoint.anchor = player.param.globalScale * anchor;
			springJoint.spring = 100;
			springJoint.damper = 10;
			springJoint.minDistance = 0;
			springJoint.maxDistance = 0.001f;
		}
		
		if (secondRest == null)
		{
			Transform parent = rest.transform;
			while (!parent.rigidbody)
			{
				parent = parent.transform.parent;
			}

			springJoint.connectedBody = parent.rigidbody;
		}
		else
		{
			springJoint.connectedBody = secondRest.rigidbody;
		}
	}
	
	public void SetWheel (
		float stiffness = .04f,
		Vector3 center = new Vector3 (),
		float radius = 1)
	{
		wheel = transform.GetComponent <WheelCollider>();
		
		if (!wheel)
		{
			wheel = transform.gameObject.AddComponent<WheelCollider>();

			wheel.center = player.param.globalScale * center;
			wheel.radius = player.param.globalScale * radius;
			
			// WheelFrictionCurve is a struct, so it is copied, changed and assigned back for the
			// stiffness to take effect.
			WheelFrictionCurve curve = wheel.forwardFriction;
			curve.stiffness = stiffness;
			wheel.forwardFriction = curve;
		}
	}
	
	public void SetJoint ()
	{
		joint = transform.GetComponent <FixedJoint>();
		
		if (!joint)
		{
			joint = transform.gameObject.AddComponent<FixedJoint>();
		}
		
		// Same upward search as SetHinge; rest or one of its ancestors must have a Rigidbody.
		Transform parent = rest.transform;
		while (!parent.rigidbody)
		{
			parent = parent.transform.parent;
		}
		
		joint.connectedBody = parent.rigidbody;
	}
	
	/// <summary>
	/// clipName must hold at least one name: the first becomes the starting clip and clips[i]
	/// stores the id of clipName[i], which is the index mapping the clip setter relies on. Scale is
	/// the global scale times param.size, so 0.5 and 10 give 5.
	/// </summary>
	public void SetAnim (string name, float size_, float speed, params string[] clipName)
	{
		anim = transform.GetComponent <tk2dAnimatedSprite>();
		
		if (!anim)
		{			
			tk2dSpriteAnimation spriteAnim = Resources.Load (name, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
			
			if (spriteAnim)
			{
				clips = new int [clipName.Length];
				
				_clip = spriteAnim.GetClipIdByName (clipName [0]);
				
				anim = tk2dAnimatedSprite.AddComponent (transform.gameObject, spriteAnim, _clip);
				
				anim.Build ();
				
				anim.scale = new Vector3 (player.param.globalScale * param.size, player.param.globalScale * param.size, player.param.globalScale * param.size);
				
				clips [0] = anim.clipId = _clip;
				anim.playAutomatically = true;
				
				for (int i = 1; i < clipName.Length; i ++)
				{
					clips [i] = spriteAnim.GetClipIdByName (clipName [i]);
				}
			}		
		}
	}
	
	/// <summary>
	/// Builds a static sprite from the named collection and frame, scaled like SetAnim, only if
	/// none is present and the collection loads.
	/// </summary>
	public void SetSprite (string sheetName, float size_, string frameName)
	{
		sprite = transform.GetComponent <tk2dSprite>();
		
		if (!sprite)
		{			
			tk2dSpriteCollectionData spriteCd = Resources.Load (sheetName, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			if (spriteCd)
			{
				int spriteId = spriteCd.GetSpriteIdByName (frameName);
				
				sprite = tk2dSprite.AddComponent (transform.gameObject, spriteCd, spriteId);	

				sprite.Build ();
				sprite.scale = new Vector3 (player.param.globalScale * param.size, player.param.globalScale * param.size, player.param.globalScale * param.size);
			}			
		}
	}
	
	public void SetCollider (Vector3 center = new Vector3 (), float radius = 0, string physic = null, bool isTrigger = false)
	{
		sphereCollider = transform.GetComponent <SphereCollider>();
		
		if (!sphereCollider)
		{
			sphereCollider = transform.gameObject.AddComponent<SphereCollider>();
			sphereCollider.center = player.param.globalScale * param.colCenter;
			sphereCollider.radius = player.param.globalScale * param.colRadius;
			
			// Each name matches in capitalised or lower-case form; any other value keeps the
			// collider's default material.
			if (physic == "Wheel" || physic == "wheel")
			{
				sphereCollider.material = new PhysicMaterial (physic) 
				{
					bounciness = 0,
					dynamicFriction = 1,
					staticFriction = 1,
					frictionCombine = PhysicMaterialCombine.Maximum,
					bounceCombine = PhysicMaterialCombine.Multiply,
				};
			}
			else
			if (physic == "Trac" || physic == "trac")
			{
				sphereCollider.material = new PhysicMaterial (physic) 
				{
					bounciness = 0,
					dynamicFriction = 1,
					staticFriction = 1,
					frictionCombine = PhysicMaterialCombine.Average,
					bounceCombine = PhysicMaterialCombine.Minimum                
				};
			}
			else
			if (physic == "Hover" || physic == "hover")
			{
				sphereCollider.material = new PhysicMaterial (physic) 
				{
					bounciness = 0.4f,
					dynamicFriction = 0,
					staticFriction = 0,
					frictionCombine = PhysicMaterialCombine.Multiply,
					bounceCombine = PhysicMaterialCombine.Maximum
				};              
			}
			else
			if (physic == "Ski" || physic == "ski")
			{
				sphereCollider.material = new PhysicMaterial (physic) 
				{
					bounciness = 0,
					dynamicFriction = 0,
					staticFriction = 0,
					frictionCombine = PhysicMaterialCombine.Multiply,
					bounceCombine = PhysicMaterialCombine.Multiply
				};              
			}
		
			// Trigger mode, like the rest of this setup, is applied only to a newly added
			// collider.
			sphereCollider.isTrigger = isTrigger;
		}
	}
	
	/// <summary>
	/// Hooks for subclasses; the base versions do nothing.
	/// </summary>
	public virtual void Init()
	{
	}
	
	public virtual void Strike()
	{
	}
	
	/// <summary>
	/// While attached, touching a flying or ground obstacle stamps the current time into
	/// player.riseTime.
	/// </summary>
	public virtual void OnTriggerStay (Collider col)
	{
		if (!detached && !deleted)
		{
			FlyObstacle fly = col.gameObject.GetComponent <FlyObstacle>();
			GroundObstacle ground = col.gameObject.GetComponent <GroundObstacle>();
			
			if (fly != null || ground != null)
			{
				player.riseTime = Time.time;
			}
		}
	}

	/// <summary>
	/// Each call pauses the animation and restarts the pulse count; time is split evenly, so time 1
	/// and pulse 2 give 0.5 s per pulse.
	/// </summary>
	public void Hightlight (float time, int pulse)
	{				
		if (anim)
		{
			anim.Pause();
		}

		_elapsedTime = 0;
		_pulseCount = 0;
		_pulse = pulse;
		_pulseTime = time / pulse;

		// The material is swapped only once, so _originalMaterial always holds the material from
		// before the highlight, even when calls overlap.
		if (!_highlightMaterial)
		{
			_highlightMaterial = Resource.GetMaterialBlendTextureColorAdditive();
			_originalMaterial = gameObject.renderer.sharedMaterial;

			_highlightMaterial.mainTexture = _originalMaterial.mainTexture;
			_highlightMaterial.SetTexture("_AlphaTex", _originalMaterial.GetTexture("_AlphaTex"));

			gameObject.renderer.sharedMaterial = _highlightMaterial;
		}
			
		_highlightMaterial.SetColor("_Color", new Color (1, 1, 1, 0));
	}
	
	/// <summary>
	/// Restores the saved material and returns the highlight material to the Resource pool it came
	/// from.
	/// </summary>
	void _stopHighlight ()
	{
		if (_highlightMaterial)
		{
			gameObject.renderer.sharedMaterial = _originalMaterial;
			Resource.ReturnMAterialBlendTextureColorAdditive(_highlightMaterial);
			_highlightMaterial = null;
		}
	}
}
