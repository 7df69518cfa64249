/*
 * Builds and drives the runtime form of one Stage. GenerateLayers makes a LayerGenerated child for
 * the play layer first, then one for each other layer. UpdateStage updates the layers that are
 * still visible and merges their GroundState flags into this stage's. Ground and end-point queries
 * are passed to the play layer. The weather effect is stored on the Stage, so it is reused by
 * later generations, and it is switched off 5 seconds after the play layer ends generation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("AroundTheWorld/Ground/StageGenerated")]
[ExecuteInEditMode]
public class StageGenerated : MonoBehaviour {
	private const string LayerTag = "Layer";

	public int Index;
	public Stage stage;
	private LayerGenerated _playLayer;
	public GroundState groundState;

	private readonly List<LayerGenerated> _layersGenerated = new List<LayerGenerated>();
	private Vector3 _startPoint;
	private Vector3 _endPointMark;

	public LayerGenerated PlayLayer {
		get { return _playLayer; }
	}

	public Vector3 StartPoint {
		get { return _startPoint; }
	}

	public Vector3 EndPoint {
		// Falls back to a zero vector when the play layer has no last ground yet.
		get { return _playLayer.LastGround ? _playLayer.LastGround.EndPoint : new Vector3(); }
	}

	/// <summary>
	/// The range is half-open: the start x is inside and the end x is not.
	/// </summary>
	public bool ContainsPoint(float posX) {
		return (posX >= _startPoint.x) && (posX < EndPoint.x);
	}

	public List<LayerGenerated> LayersGenerated {
		get { return _layersGenerated; }
	}

	public Vector3 EndPointMark {
		get { return _endPointMark; }
	}

	/// <summary>
	/// Marks the stage as Ending and records the end mark. It stops emission at once and disables
	/// the effect later, so particles already emitted can fade.
	/// </summary>
	internal void OnPlayLayerEndedGeneration() {
		groundState |= GroundState.Ending;
		_endPointMark = _playLayer.LastGround.EndMarkPoint;
		if (stage.weatherEffectGenerated) {
			stage.weatherEffectGenerated.SetEmitForEmmiters(false, false);
			StartCoroutine(_disbleWeatherWithDelay());
		}
	}

	/// <summary>
	/// Deactivates and destroys the tracked layers, then any remaining child tagged as a layer,
	/// before clearing the list.
	/// </summary>
	private void _deleteAllLayers() {
		foreach (var layer in LayersGenerated) {
			if (layer.IsDestroyed()) continue;
			layer.Deactivate();
			layer.gameObject.DestroyGameObject();
		}
		this.DestroyAllChildren(c => {
									if (c.gameObject.tag == LayerTag) {
										var lay = c.gameObject.GetComponent<LayerGenerated>();
										if (lay != null) {
											lay.Deactivate();
										}
										return true;
									}
									return false;
								});
		LayersGenerated.Clear();
	}

	/// <summary>
	/// Reseeds Unity's Random from Game.RandomSeed so generation can repeat the same sequence.
	/// </summary>
	private void _resetTemps() {
		Random.seed = Game.RandomSeed;
		HillGenerator.sign = -1;
	}

	public void GenerateLayers(bool backgroundLeftEdgeScreenSpawn = false) {
		// The first time, the effect is instantiated and parented under Game. After that, the
		// existing instance gets its emitters back on and is re-enabled.
		if (Game.instance.isWeatherEnabled && stage.weatherEffect) {
			if (stage.weatherEffectGenerated) {
				Util.SetEmitForEmmiters(stage.weatherEmitters, true, true);
 				stage.weatherEffectGenerated.SetActiveRecursively(true);
			}
			else {
				stage.weatherEffectGenerated = Instantiate(stage.weatherEffect) as GameObject;
				stage.weatherEmitters = stage.weatherEffectGenerated.GetComponentsInChildren<ParticleEmitter>();
				stage.weatherEffectGenerated.transform.parent = Game.instance.transform;				
			}
		}
		if (stage != null) {
			var layers = stage.layers;
			if (layers != null) {
				var localPosition = new Vector3();
				// The play layer sits at the local origin and is built first, so the refreshed
				// game length and the start point can depend on it.
				_playLayer = _activateLayer(stage.PlayerLayer, ref localPosition);

				Game.instance.RefreshCalculatedLength();

				foreach (var layer in layers) {
					if ((layer == null) || (layer == stage.PlayerLayer)) {
						continue;
					}
					// Layers with a positive z start at the screen's right edge at that depth. An
					// edge at x 30, a stage at x 10 and a layer position of (2,0,5) give a local
					// position of (22,0,5).
					if (layer.position.z > 0) {
						var screenRightX = Util.ViewportPointToWorld(1, 0, layer.position.z);
						localPosition = new Vector3(screenRightX - transform.position.x, 0, 0) + layer.position;
					} else {
						localPosition = layer.position;
					} _activateLayer(layer, ref localPosition);
				}
			}
		}

		// Needs the stage and its layers to be set; otherwise _playLayer stays unassigned here.
		_startPoint = _playLayer.StartPoint;
	}

	/// <summary>
	/// Spawners are initialized before activation so they are ready when the layer starts spawning.
	/// The tag lets _deleteAllLayers find the object.
	/// </summary>
	private LayerGenerated _activateLayer(LayerObject layer, ref Vector3 localPosition) {
		foreach (var spawner in layer.spawners) {
			if (spawner != null) {
				spawner.Initialize();
			}
		}
		var layerGo = new GameObject { tag = LayerTag };
		layerGo.transform.parent = transform;

		var layerGen = layerGo.AddComponent<LayerGenerated>();
		_layersGenerated.Add(layerGen);
		layerGen.transform.localPosition = localPosition;
		layerGen.Activate(layer);
		return layerGen;
	}

	public void Deactivate() {
		for (var i = 0; i < _layersGenerated.Count; i++) {
			_layersGenerated[i].Deactivate();
		}
	}

	/// <summary>
	/// result starts as OutOffScreen and is ANDed with every layer's state, so it keeps that flag
	/// only if all layers are off screen; with no layers it stays set. The two visibility flags are
	/// cleared and then replaced. Until Ending is set, DisappearingFromScreen also follows the play
	/// layer.
	/// </summary>
	public void UpdateStage() {
		var result = GroundState.OutOffScreen;
		for (int i = 0; i < _layersGenerated.Count; i++) {
			var layerGenerated = _layersGenerated[i];
			result &= layerGenerated.GroundState;
			if ((layerGenerated.GroundState & GroundState.OutOffScreen) != GroundState.OutOffScreen) {
				layerGenerated.UpdateLayer();
			}
		}
		groundState &= ~(GroundState.OutOffScreen | GroundState.DisappearingFromScreen);
		groundState |= result;
		if ((groundState & GroundState.Ending) == 0) {
			groundState |= _playLayer.GroundState & GroundState.DisappearingFromScreen;
		}
	}

	private IEnumerator _disbleWeatherWithDelay() {
		yield return new WaitForSeconds(5);
		if (stage.weatherEffectGenerated) {
			stage.weatherEffectGenerated.SetActiveRecursively(false);
		}
	}

	public void GetGroundPositionAt(float posX, ref Vector3 result) {
		_playLayer.GetGroundPositionAt(posX, ref result, false);
	}

	public Ground GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal,
												bool forceGeneration = false) {
		return _playLayer.GetGroundPositionAndNormalAt(posX, ref position, ref normal, forceGeneration);
	}

	/// <summary>
	/// For a CustomSection this is the last ground's StartPoint plus stageEndPoint. Otherwise it
	/// equals that ground's EndPoint.
	/// </summary>
	public Vector3 CalculateEndMark() {
		var layerLastGround = _playLayer.LastGround;
		var section = layerLastGround.section as CustomSection;
		if (section != null) {
			return layerLastGround.transform.position + (layerLastGround.StartPoint - layerLastGround.transform.position) + section.stageEndPoint;
		}
		return layerLastGround.transform.position + (layerLastGround.EndPoint - layerLastGround.transform.position);
	}

	public float CalculatePredictedEndX() {
 		return _playLayer? _playLayer.PredictedEndX : 0;
	}
}
