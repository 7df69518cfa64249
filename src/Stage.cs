/*
 * Holds one stage's settings: its sky, weather, celestial entries and ordered layers. Initialize
 * picks the first play layer, fills the three start points from it, initializes every layer and
 * caches the play length. ProcessStaticSpawners hands each static spawner reachable from the
 * layers to a callback.
 */
using System;
using System.Collections.Generic;
using Stone;
using UnityEngine;

public sealed class Stage : Activatable {
	[Serializable]
	public sealed class Celectial {
		public Texture2D texture;
		public Texture2D alphaTexture;
		public Color ZenithColor = Color.white;
		public Color DownColor = Color.white;
		public Color spaceColor = Color.white;
		public Color normalColor = Color.white;
	}

	public StageType stageType;
	private Vector3 _startPoint;
	private Vector3 _startPointMark;
	private Vector3 _startPointFarLeft;
	private LayerObject _playerLevel;
	private float _playLength;

	[Info("Погодный эффект")] public GameObject weatherEffect;

	[Info("Текстура неба")] public Texture2D skyTexture;

	public Celectial[] celectials;

	internal GameObject weatherEffectGenerated;
	internal ParticleEmitter[] weatherEmitters;

	[Info("Слои", Description = "Слои стадии")]
	public List<LayerObject> layers;

	#region Accessors

	public Vector3 StartPoint {
		get { return _startPoint; }
	}

	public Vector3 StartPointMark {
		get { return _startPointMark; }
	}

	public Vector3 StartPointFarLeft {
		get { return _startPointFarLeft; }
	}

	public LayerObject PlayerLayer {
		get { return _playerLevel; }
	}

	public float PlayLength {
		get { return _playLength; }
		set { _playLength = value; }
	}

	#endregion

	#region Initialize

	public override bool Initialize() {
		if (base.Initialize()) {
			// Null when no layer is a play layer. The start points then keep their defaults and
			// the play length becomes 0.
			_playerLevel = layers.FirstOrDefault(layer => layer.IsPlayLayer);
			var pLayer = PlayerLayer;
			if (pLayer != null) {
				pLayer.CalcucateStartPointMark(ref _startPoint, ref _startPointMark, ref _startPointFarLeft);
			}
			for (var i = 0; i < layers.Count; i++) {
				layers[i].Initialize();
			}
			_playLength = _calculatePlayLength();
			return true;
		}
		return false;
	}

	#endregion

	#region Generation

	/// <summary>
	/// Shifts the end mark by the far-left start x and projects it with the main camera at that
	/// point's depth. It returns true while the result is at or left of the viewport's right edge.
	/// </summary>
	public bool WantsOnScreen(Vector3 endMark) {
		return Camera.mainCamera.WorldToViewportPoint(new Vector3(endMark.x + _startPointFarLeft.x, endMark.y,
		                                                          _startPointFarLeft.z)).x <= 1f;
	}

	private float _calculatePlayLength() {
		return _playerLevel != null ? _playerLevel.PlayLength : 0f;
	}

	/// <summary>
	/// The order per layer is its own spawners, the start section, each section data's section,
	/// then the end section. Null spawners are logged and skipped, so the rest are still processed.
	/// </summary>
	public void ProcessStaticSpawners(Action<StaticSpawner> callback) {
		foreach (var layer in layers) {
			foreach (var staticSpawner in layer.spawners) {
				if (staticSpawner != null) {
					callback(staticSpawner);
				} else {
					Debug.LogError("Спаунер равен нулю!", layer);
				}
			}
			if (layer.startSection != null) {
				foreach (var staticSpawner in layer.startSection.staticSpawners) {
					if (staticSpawner != null) {
						callback(staticSpawner);
					} else {
						Debug.LogError("Спаунер равен нулю!", layer);
					}
				}
			}
			foreach (var sectionData in layer.sectionDatas) {
				foreach (var staticSpawner in sectionData.section.staticSpawners) {
					if (staticSpawner != null) {
						callback(staticSpawner);
					} else {
						Debug.LogError("Спаунер равен нулю!", layer);
					}
				}
			}
			if (layer.endSection != null) {
				foreach (var staticSpawner in layer.endSection.staticSpawners) {
					if (staticSpawner != null) {
						callback(staticSpawner);
					} else {
						Debug.LogError("Спаунер равен нулю!", layer);
					}
				}
			}
		}
	}

	#endregion
}
