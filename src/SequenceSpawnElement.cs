/*
 * Places a row of copies of one prefab at evenly spaced x positions, each raised a random height
 * above the ground or play height, and spawns them alone or as children of a cluster object.
 * PrepareRandomValues draws the height, count and gap. CalculatePredictedPositions turns those
 * into _predictedPositions and the row's bounds spawnMin/spawnMax. CheckBeforeSpawn tests those
 * bounds against play-layer entities and either lifts or lowers the row, or moves the spawn item's
 * x past the blocker. Spawn then takes instances from the prefab pool, which FrameLoad can fill in
 * advance. All of these share the predicted fields, so one placement needs them in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

#region API

public sealed class SequenceSpawnElement : ConditionalSpawnData{
	/// <summary>
	/// The item count is drawn from CountMin to CountMax, both included. CountMax also sets how
	/// many instances FrameLoad creates in advance.
	/// </summary>
	public int CountMin;
	public int CountMax;

	[Info("Объект", Description = "Объект из ассетов для выставления на поле")]
	public GameObject entity;
	/// <summary>
	/// The Entity component of the entity asset. Its pure bounds, scaled by the asset's local
	/// scale, become boundsPureMin and boundsPureMax.
	/// </summary>
	private Entity _entityPrefab;

	[Info("Кластер")]
	public GameObject clusterEntity;
	private TakeObjectCluster _takeObjectCluster;

	private ResourcePool<Entity> _resourcePool;

	public bool _loaded;

	/// <summary>
	/// Bounds of one item relative to its position, already scaled. For example, a local scale of
	/// (2,1,1) and a prefab min of (-0.5,0,0) give (-1,0,0).
	/// </summary>
	private Vector3 boundsPureMin;
	private Vector3 boundsPureMax;

	[Info("Минимум по высоте", Description = "Минимальная позиция объекта по высоте")]
	public float yMin;
	[Info("Максимум по высоте", Description = "Максимальная позиция объекта по высоте")]
	public float yMax;

    [Info("Минимум по высоте", Description = "Минимальная позиция объекта по высоте")]
	public float itemGapMin = 5;
	[Info("Максимум по высоте", Description = "Максимальная позиция объекта по высоте")]
	public float itemDelta;

	/// <summary>
	/// Extra clearance added when the row is moved past a blocking entity: along x in
	/// CheckBeforeSpawn, and along y in _tryFindVerticalPosition.
	/// </summary>
	public float minimumShiftX;
	public float minimumShiftY;

	/// <summary>
	/// ByHillGenerator reads the ground through Game.GetGroundPositionAndNormalAt. Any other value
	/// uses Game.GetPlayHeight at that x.
	/// </summary>
	public ReferenceHeight referenceHeight;

	#endregion

	#region Static

	/// <summary>
	/// Added to shifts so the moved bounds end just past the blocker instead of touching it.
	/// </summary>
	private const float shiftEpsilon = 0.01f;
	/// <summary>
	/// Used when no cluster asset is set. The factory builds a bare GameObject with a
	/// TakeObjectCluster and hands the cluster this same pool. The lambda reads emptyClusterPool
	/// only when it runs, and by then the field is assigned.
	/// </summary>
	internal static readonly ResourcePool<Entity> emptyClusterPool = new ResourcePool<Entity>(delegate {
		var entity = new GameObject();
		var takeObjCluster = entity.GetOrAddComponent<TakeObjectCluster>();
		takeObjCluster.Initialize(null, emptyClusterPool);
		return takeObjCluster;
	});

	internal static readonly Dictionary<GameObject, ResourcePool<Entity>> clusterPools = new Dictionary<GameObject, ResourcePool<Entity>>();

	/// <summary>
	/// A static scratch list shared by every instance during FrameLoad. It holds prewarmed
	/// instances until they go back to the cache.
	/// </summary>
	private static readonly List<Entity> _pool = new List<Entity>();

	/// <summary>
	/// Takes a cluster from the pool of clusterEntity, or from emptyClusterPool when no cluster
	/// asset is assigned.
	/// </summary>
	private TakeObjectCluster _getCluster() {
		if (!clusterEntity) {
			return (TakeObjectCluster)emptyClusterPool.Get();
		}
		var clusterPool = clusterEntity.GetEntityPool(_takeObjectCluster);
		return (TakeObjectCluster)clusterPool.Get();
	}

	#endregion

	#region Accessors

	public GameObject Entity {
		get { return entity; }
	}

	internal Entity GetInstance() {
		return _resourcePool.Get();
	}

	#endregion

	#region Initialize

	/// <summary>
	/// Clears _loaded so FrameLoad runs again, and caches the components and the pool. The bounds
	/// are set only when the asset carries an Entity; otherwise they keep their earlier values.
	/// </summary>
	public override bool Initialize() {
		if (base.Initialize()) {
			_loaded = false;

			if (clusterEntity) {
				_takeObjectCluster = clusterEntity.GetComponent<TakeObjectCluster>();
			}

			if (entity) {
				_entityPrefab = entity.GetComponent<Entity>(); 
				_resourcePool = entity.GetEntityPool(_entityPrefab);
				if (_entityPrefab) {
					boundsPureMin = Vector3.Scale( entity.transform.localScale, _entityPrefab.boundsPureMin);
					boundsPureMax = Vector3.Scale( entity.transform.localScale, _entityPrefab.boundsPureMax);
				}
			}
			return true;
		}
		return false;
	}

	internal static void ResetStatic() {
		// do nothing
	}

	#endregion

	#region Spawn

	/// <summary>
	/// Returns posX unchanged when nothing is predicted, and otherwise the x of the last item. For
	/// several items, a cluster is placed at the first position and the items are made one per
	/// frame by a coroutine, which clears the positions when it is done. A single item is placed at
	/// once and the positions are cleared here.
	/// </summary>
	public override float Spawn(ConditionalDynamicSpawner conditionalDynamicSpawner, LayerGenerated layerGenerated, float posX, int count) {
		if (_predictedPositions.Count == 0) {
			return posX;
		}
		var lastX = _predictedPositions.Last().x;
		if (_predictedPositions.Count > 1) {
			var cluster = _getCluster();
			var clusterGo = cluster.gameObject;

			var clusterPosition = _predictedPositions.Items[0];
			cluster.transform.parent = layerGenerated.transform;
			cluster.transform.position = clusterPosition;

			// The predicted bounds are relative to the first item, which matches the cluster being
			// placed at that item's position.
			cluster.boundsPureMin = _predictedBoundMin;
			cluster.boundsPureMax = _predictedBoundMax;

			layerGenerated.AddEntity(cluster, _entityPrefab);
			var clusterSpawnEnumerator = _spawnClusterItems(clusterPosition, cluster);
			Spawner.AddToQueue(clusterSpawnEnumerator);
		} else {
			var entity = _spawnItem();
			var entityTransform = entity.transform;
			entityTransform.parent = layerGenerated.transform;
			entity.gameObject.SetActiveRecursively(true);
			entityTransform.position = _predictedPositions.Items[0];
			layerGenerated.AddEntity(entity, _entityPrefab);
			_predictedPositions.Count = 0;
		}
		return lastX;
	}

	private Entity _spawnItem() {
		return GetInstance();
	}

	/// <summary>
	/// Creates one item per frame, positioned relative to the cluster. It reads _predictedPositions
	/// live on every step, so the positions must not be recalculated until this finishes and sets
	/// Count to 0.
	/// </summary>
	private IEnumerator _spawnClusterItems(Vector3 clusterPosition, TakeObjectCluster cluster) {
		for (var i = 0; i < _predictedPositions.Count; i++) {
			var itemPos = _predictedPositions.Items[i];
			var entity = _spawnItem();
			entity.gameObject.SetActiveRecursively(true);
			var entityTransform = entity.transform;
			entityTransform.parent = cluster.transform;
			entityTransform.localPosition = itemPos - clusterPosition;
			// Only items that are a TakeObject are registered as cluster children; the rest are
			// only parented.
			var takeObject = (entity as TakeObject);
			if (takeObject)
				cluster.AddChild(takeObject);
			yield return 0;
		}
		_predictedPositions.Count = 0;
	}

	/// <summary>
	/// Unity's int Random.Range excludes its upper bound, so the +1 makes CountMax possible:
	/// CountMin 2 and CountMax 4 give 2, 3 or 4.
	/// </summary>
	public override void PrepareRandomValues() {
		_predictedY = Random.Range(yMin, yMax);
		_predictedCount = Random.Range(CountMin, CountMax + 1);
		_predictedGap = Random.Range(itemGapMin, itemGapMin + itemDelta);
	}

	private float _predictedY;
	private int _predictedCount;
	private float _predictedGap;

	private Vector3 _predictedBoundMin;
	private Vector3 _predictedBoundMax;
	private float _predictedWorldY;
	private float _predictedGroundY;
	private Vector3 spawnMin;
	private Vector3 spawnMax;

	private readonly Array<Vector3> _predictedPositions = new Array<Vector3>(16);

	/// <summary>
	/// Starts from posX and steps by the drawn gap for each item. The row's width grows by (count -
	/// 1) * gap: 3 items with a gap of 5 widen spawnMax.x by 10. A count of 0 leaves the list
	/// empty, so Spawn does nothing.
	/// </summary>
	public override void CalculatePredictedPositions(Vector3 offset, float posX) {
		_predictedPositions.Count = 0;
		if (_predictedCount == 0) {
			return;
		}

		spawnMin = boundsPureMin;
		spawnMax = boundsPureMax;
		spawnMax.x += (_predictedCount - 1)*_predictedGap;

		// The asset's own transform position is part of the offset, so it is added to every item
		// exactly once.
		var spawnPositionOffset = entity.transform.position + offset;

		var itemX = posX;
		var i = 0;

		do {
			Vector3 groundNormal = new Vector3();
			Vector3 itemPos = new Vector3();

			if (referenceHeight == ReferenceHeight.ByHillGenerator) {
				PhaseGenerated phaseGenerated;
				StageGenerated stageGenerated;
				Game.instance.GetGroundPositionAndNormalAt(itemX, ref itemPos, ref groundNormal, out phaseGenerated, out stageGenerated, false, Application.isPlaying);
			}
			else {
				itemPos = new Vector3(itemX, Game.instance.GetPlayHeight(itemX), 0);
			}

			// entity.transform.position is added once, inside spawnPositionOffset.
			itemPos += spawnPositionOffset;
			itemPos.y += _predictedY;

			_predictedPositions.Add(ref itemPos);
			itemX += _predictedGap;
			i++;
		} while (i < _predictedCount);

		// The first item sets the reference height. Subtracting the random lift recovers the
		// ground height under it, which the vertical search uses as its base.
		_predictedWorldY = _predictedPositions.Items[0].y;
		_predictedGroundY = _predictedWorldY - _predictedY;

		// Widens the vertical bounds by each item's height difference from the first. If the
		// second item sits 2 higher, spawnMax.y becomes at least boundsPureMax.y + 2.
		for (var j = 1; j < _predictedPositions.Count; j++) {
			var deltaY = _predictedPositions.Items[j].y - _predictedWorldY;
			spawnMin.y = Mathf.Min(spawnMin.y, boundsPureMin.y + deltaY);
			spawnMax.y = Mathf.Max(spawnMax.y, boundsPureMax.y + deltaY);
		}
		// Saved before the world offsets are applied, so these stay relative to the first item, as
		// the cluster needs. spawnMin and spawnMax then move to world y, and to x by posX.
		_predictedBoundMin = spawnMin;
		_predictedBoundMax = spawnMax;
		spawnMin.y += _predictedWorldY;
		spawnMax.y += _predictedWorldY;

		spawnMin.x += posX;
		spawnMax.x += posX;
	}

	public override bool FindPrecisePlaceForSpawn(Vector3 offset, ConditionalDynamicSpawner.SpawnItem spawnItem, ref bool endSpawn) {
		CalculatePredictedPositions(offset, spawnItem.predictedX);
		return CheckBeforeSpawn(spawnItem);
	}

	/// <summary>
	/// aMinY is the first-item y that puts the item's bottom above ent's top plus clearance. bMaxY
	/// is the y that puts the item's top below ent's bottom. Each flag is true when that move stays
	/// inside yMin..yMax above the ground. Example: ent top 10, boundsPureMin.y 0, shift 1 give
	/// aMinY 11, and with ground 5 and yMax 8 that is allowed (11 ≤ 13). When both moves fit, the
	/// one over the smaller distance wins. After the shift it checks again, and a new blocker gets
	/// at most one more try.
	/// </summary>
	private bool _tryFindVerticalPosition(Entity ent, bool tryDoVerticalOffset = false) {
		var aMinY = ent.BoundsPureMaxWorldAA.y - boundsPureMin.y + minimumShiftY;
		var bMaxY = ent.BoundsPureMinWorldAA.y - boundsPureMax.y - minimumShiftY;
		var aFail = (aMinY <= yMax + _predictedGroundY);
		var bFail = (bMaxY >= yMin + _predictedGroundY);
		if (aFail && bFail) {
			var aDist = ent.BoundsPureMaxWorldAA.y - spawnMax.y;
			var bDist = spawnMin.y - ent.BoundsPureMinWorldAA.y;
			aFail = aDist < bDist;
		}
		var shift = 0f;
		if (aFail) {
			shift = aMinY - _predictedWorldY + shiftEpsilon;
		} else if (bFail) {
			shift = bMaxY - _predictedWorldY - shiftEpsilon;
		}
		if (aFail || bFail) {
			for (var j = 0; j < _predictedPositions.Count; j++) {
				_predictedPositions.Items[j].y += shift;
			}
			_predictedWorldY += shift;
			spawnMin.y += shift;
			spawnMax.y += shift;
			ent = _checkIntersection();
			if (!ent) {
				return true;
			} else {
				if (tryDoVerticalOffset) {
					return _tryFindVerticalPosition(ent);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans the play layer of every generated stage. It returns the first entity whose world
	/// bounds Util.Test reports against spawnMin/spawnMax, or null.
	/// </summary>
	private Entity _checkIntersection() {
		foreach (var phaseGen in Game.instance.PhasesGenerated)
			foreach (var stageGen in phaseGen.StagesGenerated)
				foreach (var ent in stageGen.PlayLayer.Entities)
					if (Util.Test(ref ent.BoundsPureMinWorldAA, ref ent.BoundsPureMaxWorldAA, ref spawnMin, ref spawnMax)) {
						return ent;
					}
		return null;
	}

	/// <summary>
	/// Accepts the spot when nothing overlaps or a vertical shift clears it. Otherwise it moves
	/// predictedX so the item's left bound sits past the blocker. For example, a blocker max x of
	/// 20, boundsPureMin.x of -1 and minimumShiftX of 2 give 23.01.
	/// </summary>
	public override bool CheckBeforeSpawn(ConditionalDynamicSpawner.SpawnItem spawnItem) {
		var ent = _checkIntersection();
		if (!ent) {
			return true;
		}
		if (_tryFindVerticalPosition(ent, true)) {
			return true;
		}
		spawnItem.predictedX = (ent.BoundsPureMaxWorldAA.x - boundsPureMin.x + shiftEpsilon + minimumShiftX);
		return false;
	}

	#endregion

	#region Load

	/// <summary>
	/// Skips itself when already loaded or when the prefab is marked Loaded. It loads the material
	/// once, then creates up to CountMax instances, one per frame, kept inactive. It stops early on
	/// ForceStop and returns them all to the cache, so the pool holds them ready.
	/// </summary>
	public override IEnumerator FrameLoad() {
		if (_loaded) {
			yield break;
		}
		if (_entityPrefab && _entityPrefab.Loaded) {
			yield break;
		}
		if (entity.renderer && entity.renderer.sharedMaterial) {
			SequentialFrameLoader.LoadMaterial(entity.renderer.sharedMaterial);
			_entityPrefab.Loaded = true;
		}
		for (var i = 0; i < CountMax && !SequentialFrameLoader.ForceStop; i++) {
			yield return 0;
			var instance = GetInstance();
			_pool.Add(instance);
			instance.gameObject.SetActiveRecursively(false);
		}
		for (var i = 0; i < _pool.Count; i++) {
			_pool[i].ReturnEntityToCache();
		}
		_pool.Clear();
		_loaded = true;
	}

	#endregion

	/// <summary>
	/// Empties this element's instance pool.
	/// </summary>
	private void Destroy() {
		_resourcePool.Clear();
	}
}
