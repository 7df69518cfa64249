/*
 * Draws and animates a sky background: it builds a screen-filling sky quad and celestial objects,
 * cross-fades sky and celestial textures from one stage to the next, blends toward a space look as
 * the player climbs, and turns the celestials as the player travels. StartBackgroundManager must
 * run first, because it creates skyObject, the celestial instances and the static materials that
 * everything else uses. StartFromStage then resets all state to one stage, and UpdateBackground is
 * called each frame to advance the cross-fade, the space blend and celestial movement. Transitions
 * requested while one is running wait in a queue and start one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Stone;

[AddComponentMenu("AroundTheWorld/Ground/BackgroundManager")]
public class BackgroundManager : MonoBehaviour {

	/// <summary>
	/// Shader property names shared by the sky and celestial materials: _MainTex and _MainTex2 are
	/// the two textures being cross-faded, and _Coef is the 0..1 blend between them.
	/// </summary>
	const string _MainTex = "_MainTex";
	const string _MainTex2 = "_MainTex2";
	const string _AlphaTex = "_AlphaTex";
	const string _AlphaTex2 = "_AlphaTex2";
	const string _Coef = "_Coef";
	const string _SpaceCoef = "_SpaceCoef";

	public float zDistance = 500.0f;
	public float startAngle;
	/// <summary>
	/// Length of one cross-fade in seconds; with 6, a fade that has run 1.5 s has a coefficient of
	/// 0.25.
	/// </summary>
	public float transitionTime = 6.0f;
	/// <summary>
	/// Scales _spaceCoef before it reaches the shader as _SpaceCoef minus 1; with 2, the shader
	/// value runs from -1 to 1 and crosses 0 halfway to spaceAltitude.
	/// </summary>
	public float maximumCoef = 2.0f;
	public float spaceSpeed = 0.1f;
	/// <summary>
	/// Height above the player's refMaxAltitude at which the space blend is complete; 10 units
	/// above with the default 20 gives a blend of 0.5.
	/// </summary>
	public float spaceAltitude = 20.0f;
	/// <summary>
	/// Full turns the celestials make over the whole level; with 1, they turn 360 degrees when
	/// travel progress reaches 1.
	/// </summary>
	public float DayCicles = 1;
	/// <summary>
	/// Viewport point the celestials orbit around; (0.5, 0) is bottom centre of the screen.
	/// </summary>
	public Vector2 skyScreenRotationCenter = new Vector2(0.5f, 0.0f);

	[Info("Текстура космоса")]
	public Texture2D spaceTexture;
	public Celectial[] celestials;

	[System.Serializable]
	public sealed class Celectial {
		public GameObject prefab;
		public Material transitionMaterial;
		public Vector2 screenStart = new Vector2(1, 1);
		internal GameObject _instance;
		internal Stage.Celectial _currentCelectial;
		internal Stage.Celectial _nextCelectial;
		internal Material _defaultMaterial;
		internal float yZenith;
	}

	internal GameObject skyObject;

	Stage _currentStage;
	Stage _transitionStage;
	/// <summary>
	/// Stages requested while a transition was running, started in arrival order when each fade
	/// finishes.
	/// </summary>
	readonly Queue<Stage> _nextTransitions = new Queue<Stage>();
	Texture _currentTexture;
	internal Texture transitionTexture;

	/// <summary>
	/// Static, so every BackgroundManager shares these materials; they are created only when
	/// missing.
	/// </summary>
	internal static Material skyMaterial;
	internal static Material skyTransition;
	internal static Material skySpace;
	internal static Material skySpaceTransition;

	float _transitionCoef = 0.0f;
	float _spaceCoef = 0.0f;
	float _elapsedTransitionTime = 0.0f;
	bool _inTransition = false;

	public bool InTransition {
		get {return _inTransition;}
		set {_inTransition = value;}
	}

	/// <summary>
	/// When a fade is already running, the stage is queued and nothing else changes. Otherwise the
	/// sky texture now on screen becomes the fade source, the space or normal transition material
	/// is chosen, and the sky and celestials switch to their transition materials.
	/// </summary>
	public void StartTransitionTo(Stage stage) {

		var stageTexture = stage.skyTexture;

		if (_inTransition) {
			_nextTransitions.Enqueue(stage);
			return;
		}

		_transitionStage = stage;
		ElapsedTransitionTime = 0.0f;
		_inTransition = true;

		_currentTexture = skyObject.renderer.sharedMaterial.mainTexture;
		transitionTexture = stageTexture;

		Material transitionMaterial = IsInSpace ? skySpaceTransition : skyTransition;
		_startTransition(_currentTexture, stageTexture, transitionMaterial);
		skyObject.renderer.sharedMaterial = transitionMaterial;

		_startCelestialTransition(stage);
	}

	/// <summary>
	/// Slots are handled in order, and the loop stops at the first slot that has no transition
	/// material or has no entry in the stage. A null stage entry is skipped without stopping the
	/// loop.
	/// </summary>
	private void _startCelestialTransition(Stage stage) {
		for (int i = 0; i < celestials.Length; i++) {
			var Celectial = celestials[i];
			if (Celectial.transitionMaterial && i < stage.celectials.Length) {
				var stageCelectial = stage.celectials[i];
				if (stageCelectial != null) {
					if (Celectial._nextCelectial != null) {
						// if start sunsetting when sunset not end  
						Celectial._currentCelectial = Celectial._nextCelectial;
					}
					// The new fade starts from whatever texture the unfinished fade was heading
					// to.
					_startCelectialTransition(Celectial._currentCelectial, stageCelectial, Celectial.transitionMaterial);
					Celectial._nextCelectial = stageCelectial;
					Celectial._instance.renderer.sharedMaterial = Celectial.transitionMaterial;
				}
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// A null material falls back to skyTransition. Setting the coefficient to 0 makes the material
	/// show only textureA at first.
	/// </summary>
	private static void _startTransition(Texture textureA, Texture textureB, 
	                                     Material transitionMaterial = null) {

		if (transitionMaterial == null)
			transitionMaterial = skyTransition;

		transitionMaterial.SetTexture(_MainTex, textureA);
		transitionMaterial.SetTexture(_MainTex2, textureB);
		transitionMaterial.SetFloat(_Coef, 0.0f);
	}

	private static void _startCelectialTransition(Stage.Celectial celectialA, 
	                                              Stage.Celectial celectialB, 
	                                              Material transitionMaterial) {

		transitionMaterial.SetTexture(_MainTex, celectialA.texture);
		transitionMaterial.SetTexture(_MainTex2, celectialB.texture);
		transitionMaterial.SetTexture(_AlphaTex, celectialA.alphaTexture);
		transitionMaterial.SetTexture(_AlphaTex2, celectialB.alphaTexture);
		transitionMaterial.SetFloat(_Coef, 0.0f);
	}
	
	public float ElapsedTransitionTime {
		get {return _elapsedTransitionTime;}
		set {
			_elapsedTransitionTime = value;
		}
	}

	public bool IsInSpace {
		get {return _isInSpace;}
		set {
			_isInSpace = value;
		}
	}

	/// <summary>
	/// Everything is built only when skyObject is missing, so later calls from Reset or the context
	/// menu do nothing once the sky exists. Existing children are destroyed first so that
	/// celestials from an earlier build do not linger.
	/// </summary>
	public void StartBackgroundManager () {
		IsInSpace = false;

		if (!skyObject) {
			Stone.Util.DestroyAllChildren(this);
			_createSky();
			if (!skyMaterial)
				skyMaterial = new Material((Shader)Resources.Load("Shaders/Sky"));
			if (!skyTransition)
				skyTransition = new Material((Shader)Resources.Load("Shaders/SkyTransition"));
			if (!skySpace)
				skySpace = new Material((Shader)Resources.Load("Shaders/SkySpace"));
			if (!skySpaceTransition)
				skySpaceTransition = new Material((Shader)Resources.Load("Shaders/SkySpaceTransition"));
			// set space texture in materials
			skySpace.SetTexture(_MainTex2, spaceTexture);
			skySpaceTransition.SetTexture("_MainTex3", spaceTexture);
			// Twice the aspect ratio, so the space texture tiles evenly: 1920x1080 gives about
			// 3.56 by 2.
			float spaceWidth = Screen.width / (float)Screen.height * 2;
			skySpace.SetTextureScale(_MainTex2, new Vector2(spaceWidth, 2));
			skySpaceTransition.SetTextureScale("_MainTex3", new Vector2(spaceWidth, 2));

			skySpace.SetFloat("_SpaceSpeed", spaceSpeed);
			skySpaceTransition.SetFloat("_SpaceSpeed", spaceSpeed);
		}
	}

	/// <summary>
	/// Clears every transition, space and rotation value, shows the stage's sky on the plain
	/// material, and gives each celestial slot its stage texture on its default material.
	/// </summary>
	public void StartFromStage (Stage stage) {
		_transitionCoef = 0.0f;
		_spaceCoef = 0.0f;
		_sunVelocity = 0.0f;
		_isInSpace = false;

		_inTransition = false;
		_sunMove = false;
		_nextTransitions.Clear();
		_lastTravelCoef = 0.0f;
		
		_currentStage = stage;
		_currentTexture = stage.skyTexture;

		skyObject.renderer.sharedMaterial 
			= skyMaterial;
		skyObject.renderer.sharedMaterial.mainTexture = _currentTexture;

		// revert previous transformations
		float diffAngle = startAngle - _lastAngle;
		_lastAngle = startAngle;
		for (int i = 0; i < celestials.Length; i++) {
			var celestial = celestials[i];
			var celectialInstance = celestial._instance;

			celectialInstance.transform.RotateAround(_skyRotationCenter, Vector3.forward, diffAngle);
			if (celestial.transitionMaterial && i < stage.celectials.Length) {
				celestial._currentCelectial = stage.celectials[i];

				celectialInstance.renderer.sharedMaterial 
					= celestial._defaultMaterial;

				Material material = celectialInstance.renderer.sharedMaterial;
				material.mainTexture = celestial._currentCelectial.texture;
				material.SetTexture(_AlphaTex, celestial._currentCelectial.alphaTexture);

				celestial._nextCelectial = null;
			}
		}
	}


	/// <summary>
	/// The quad is sized to the camera's view at the manager's depth, using the world positions of
	/// the viewport corners. The rotation centre and the celestials are placed at the depth of a
	/// point offset 10 units along -z from the sky.
	/// </summary>
	private void _createSky () {
		Camera camera = Camera.mainCamera;

		// make sky plane
		Vector3 bgCenter = camera.WorldToViewportPoint(transform.position);
		Vector3 bgRightTop = camera.ViewportToWorldPoint(new Vector3(1, 1, bgCenter.z));
		Vector3 bgLeftBottom = camera .ViewportToWorldPoint(new Vector3(0, 0, bgCenter.z));
		
		float xHalf = (bgRightTop.x - bgLeftBottom.x) * 0.5f;
		float yHalf = (bgRightTop.y - bgLeftBottom.y) * 0.5f;
		
		GeometryUtil.CreateQuad(
			ref skyObject, "Sky",
			-xHalf, xHalf, -yHalf, yHalf
		);

		skyObject.transform.parent = transform;
		skyObject.transform.localPosition = default(Vector3);

		_backgroundPosition = transform.position;

		float depth = (camera.WorldToViewportPoint(_backgroundPosition + new Vector3(0, 0, -10.0f))).z;

		// find moving/rotating point
		_skyRotationCenter
			= camera.ViewportToWorldPoint(new Vector3(skyScreenRotationCenter.x, skyScreenRotationCenter.y, depth));

		// initialize cetectials
		for (int i = 0; i < celestials.Length; i++) {
			var celestial = celestials[i];
			var instance = Util.Instantiate<GameObject>(celestial.prefab);
			instance.transform.parent = transform;
			instance.transform.position = 
				camera.ViewportToWorldPoint(new Vector3(celestial.screenStart.x, celestial.screenStart.y, depth));
			celestial._instance = instance;
			// Distance from the rotation centre to the start position, used as the height that
			// counts as zenith when colouring.
			celestial.yZenith = (_skyRotationCenter - instance.transform.position).magnitude;
			celestial._defaultMaterial = instance.renderer.sharedMaterial;

		}
	}

	/// <summary>
	/// Each frame, in order: advance the cross-fade, apply the space blend, then move and colour
	/// the celestials.
	/// </summary>
	public void UpdateBackground() {
		if (_inTransition) {
			_elapsedTransitionTime += Time.deltaTime;
			// While the fade runs, only celestials with a pending _nextCelectial get the
			// coefficient.
			if (transitionTime > _elapsedTransitionTime) {
				_transitionCoef = _elapsedTransitionTime / transitionTime;
				skyObject.renderer.sharedMaterial.SetFloat(_Coef, _transitionCoef);
				foreach (var celestial in celestials)
					if (celestial._nextCelectial != null)
						celestial._instance.renderer.sharedMaterial.SetFloat(_Coef, _transitionCoef);
			} else {

				// The fade is done, so its target becomes the current stage. A queued stage starts
				// straight away from the finished texture, reusing the sky's current transition
				// material, and _inTransition stays true.
				_currentStage = _transitionStage;
				_transitionCoef = 0.0f;
				_elapsedTransitionTime = 0.0f;
				if (_nextTransitions.Count > 0) {
					_transitionStage = _nextTransitions.Dequeue();
					_startTransition(transitionTexture, _transitionStage.skyTexture, skyObject.renderer.sharedMaterial);
					_currentTexture = transitionTexture;
					transitionTexture = _transitionStage.skyTexture;
					_startCelestialTransition(_transitionStage);
				} else {
					// With nothing queued, the sky returns to the plain or space material showing
					// the finished texture, and each fading celestial gets its default material
					// back with the new textures.
					skyObject.renderer.sharedMaterial = IsInSpace ? skySpace : skyMaterial;
					skyObject.renderer.sharedMaterial.mainTexture = transitionTexture;
					_currentTexture = transitionTexture;
					_inTransition = false;
					_transitionStage = null;

					foreach (var celestial in celestials) {
						if (celestial._nextCelectial != null) {
							celestial._instance.renderer.sharedMaterial = celestial._defaultMaterial;
							celestial._defaultMaterial.mainTexture = celestial._nextCelectial.texture;
							celestial._defaultMaterial.SetTexture(_AlphaTex, celestial._nextCelectial.alphaTexture);
							celestial._currentCelectial = celestial._nextCelectial;
							celestial._nextCelectial = null;
						}
					}
				}
			}
		}

		// Height above refMaxAltitude is clamped to spaceAltitude. For example, 5 above with
		// spaceAltitude 20 gives _spaceCoef 0.25, then 0.5 after scaling by maximumCoef 2, and the
		// shader receives -0.5.
		if (Game.player.refAltitude > Game.player.refMaxAltitude) {

			float altitude = Game.player.refAltitude - Game.player.refMaxAltitude;
			_spaceCoef = Mathf.Min(altitude, spaceAltitude) / spaceAltitude;

			altitude = _spaceCoef * maximumCoef;
			// On entering space, the sky switches to the space variant with the same textures and
			// coefficient, so a running fade carries on without a jump.
			if (!IsInSpace) {
				IsInSpace = true;
				if (_inTransition) {
					skySpaceTransition.mainTexture = _currentTexture;
					skySpaceTransition.SetTexture(_MainTex2, transitionTexture);
					skyObject.renderer.sharedMaterial = skySpaceTransition;
					skyObject.renderer.sharedMaterial.SetFloat(_Coef, _transitionCoef);
				} else {
					skySpace.mainTexture = _currentTexture;
					skyObject.renderer.sharedMaterial = skySpace;
				}
			}
			// offset start space, then transition start
			skyObject.renderer.sharedMaterial.SetFloat(_SpaceCoef, altitude - 1);

			// Each tinted material moves from white toward its SpaceTint as _spaceCoef grows.
			foreach (var mat in tintedMaterials) {
				mat.material.SetColor("_Color", Color.Lerp(Color.white, mat.SpaceTint, _spaceCoef));
			}

		} else if (_isInSpace) {
			_isInSpace = false;
			_spaceCoef = 0.0f;
			if (_inTransition) {
				skyTransition.mainTexture = _currentTexture;
				skyTransition.SetTexture(_MainTex2, transitionTexture);
				skyTransition.SetFloat(_Coef, _transitionCoef);
				skyObject.renderer.sharedMaterial = skyTransition;
			} else {
				skyMaterial.mainTexture = _currentTexture;
				skyObject.renderer.sharedMaterial = skyMaterial;
			}

			foreach (var mat in tintedMaterials) {
				mat.material.SetColor("_Color", Color.white);
			}
		}

		_updateCelectials();
	}

	[System.Serializable]
	public sealed class SpaceMaterial {
		public Material material;
		public Color SpaceTint ;
	}
	public SpaceMaterial[] tintedMaterials;

	Vector3 _backgroundPosition;
	Vector3 _skyRotationCenter;
	bool _isInSpace = false;
	#region Celectials variable
	/// <summary>
	/// _lastTravelCoef is the highest progress seen so far, _lastAngle is the rotation applied so
	/// far, and _sunVelocity is SmoothDamp's running speed.
	/// </summary>
	float _lastTravelCoef;
	float _lastAngle;
	float _targetAngle;
	bool _sunMove = false;
	float _sunVelocity = 0.0f;
	#endregion
	/// <summary>
	/// Progress is distance travelled divided by the level's length minus the start x. For example,
	/// length 1100, start 100 and 250 travelled give 0.25, which is a target of 90 degrees with one
	/// day cycle. Only growing progress starts movement.
	/// </summary>
	private void _updateCelectials() {
		Player player = Game.player;
		float travelCoef = Game.player.distanceTraveled / (Game.instance.Length - player.param.startPos.x);

		// check move state
		if (travelCoef > _lastTravelCoef) {
			_sunMove = true;
			_lastTravelCoef = travelCoef;
			_targetAngle = 360 * DayCicles * _lastTravelCoef;
			_sunMove = true;
		}

		// if move check background move
		if (_sunMove) {
			// The rotation centre follows the manager's own movement so that it stays on the same
			// spot on screen.
			Vector3 pos = transform.position;
			Vector3 deltaPos = (pos - _backgroundPosition);
			_backgroundPosition = pos;
			_skyRotationCenter += deltaPos;
			// smooth move
			float angle = Mathf.SmoothDamp(_lastAngle, _targetAngle, ref _sunVelocity, 2.0f);
			float deltaAngle = angle - _lastAngle;
			_lastAngle = angle;
			if (deltaAngle > 0) {
				foreach (var celectial in celestials) {
					Transform celectialTransform = celectial._instance.transform;
					celectialTransform.RotateAround(_skyRotationCenter, Vector3.forward, deltaAngle);
				}
			} else {
				// stop move celectials
				_sunVelocity = 0;
				_sunMove = false;
			}
		}
		// colorization celectials;
		for (int i = 0; i < celestials.Length && i < _currentStage.celectials.Length; i++) {
			_setCelectialColor(celestials[i], i);
		}
	}

	/// <summary>
	/// Height is the celestial's y above the rotation centre divided by yZenith, floored at 0. With
	/// yZenith 10, a celestial 5 above the centre gets 0.5, halfway from DownColor to ZenithColor.
	/// The day colour is then multiplied by the normal-to-space colour.
	/// </summary>
	private void _setCelectialColor(Celectial celectial, int index) {
		GameObject instance = celectial._instance;
		Stage.Celectial celestialInfo = _currentStage.celectials[index];
		float y = Mathf.Max(0, (instance.transform.position.y - _skyRotationCenter.y) / celectial.yZenith);
		Color spaced = Color.Lerp(celestialInfo.normalColor, celestialInfo.spaceColor, _spaceCoef);

		Color dayColored = Color.Lerp(celestialInfo.DownColor, celestialInfo.ZenithColor, y);

		// During a fade, both colours move toward the target stage's colours by the fade
		// coefficient.
		if (_transitionStage && index < _transitionStage.celectials.Length) {
			var transitionInfo = _transitionStage.celectials[index];
			var transDayColored = Color.Lerp(transitionInfo.DownColor, transitionInfo.ZenithColor, y);
			dayColored = Color.Lerp(dayColored, transDayColored, _transitionCoef);

			var transSpaced = Color.Lerp(transitionInfo.normalColor, transitionInfo.spaceColor, _spaceCoef);
			spaced = Color.Lerp(spaced, transSpaced, _transitionCoef);
		}
		instance.renderer.sharedMaterial.SetColor("_Color", dayColored * spaced);
	}

	/// <summary>
	/// Called by the editor when the component is reset, so the sky is rebuilt when missing.
	/// </summary>
	private void Reset() {
		StartBackgroundManager();
	}

	private void OnDisable() {
		
	}

	[ContextMenu("Set background")]
	private void SetBackground() {
		StartBackgroundManager();
	}

}
