/*
 * Spawns a sequence of items ahead of the screen's right edge, each picked through Chance from the
 * items whose CanSpawn passes. UpdateSpawner calls _spawn once the predicted x comes within
 * PregenerationDistance of the right edge. _setNextSequenceItem chooses the next item and a random
 * gap, and _findPosition asks that item's spawn data for a precise place. _predictedEntityItem,
 * _predictedSpawnX and _positionsCalculated carry this plan between frames, and Activate clears
 * the chosen item for each runtime version.
 */
using System;
using UnityEngine;
using System.Collections;
using Stone;
using Spawners;
using Rand = UnityEngine.Random;
using Debug = UnityEngine.Debug;

public class ConditionalDynamicSpawner : DynamicSpawner
{
	[Serializable]
	public sealed class SpawnItem : IChanced
	{
		public ConditionalSpawnData spawnData;
		[Info("Минимальное расстояние", "Минимальная позиция объекта по высоте")]
		public float minimumGap = 10;
		[Info("Максимальное дельта", "Максимальная позиция объекта по высоте")]
		public float maximumDelta = 20;

		[Info("Шанс выставления", "Шанс выставления в относительных единицах")]
		public int chance;

		internal bool canSpawnFlag = false;
		/// <summary>
		/// Candidate spawn x, set to the last spawn x plus a random gap whenever the item is
		/// offered for selection.
		/// </summary>
		internal float predictedX = 0;

		#region Implementation of IChanced

		public int Chance
		{
			get { return chance; }
		}

		#endregion
	}

	/// <summary>
	/// Set once the end mark is passed or the spawn data reports an end; it stops UpdateSpawner and
	/// GenerateForEditor until the next Activate.
	/// </summary>
	private bool _endSpawn = false;


	public float PregenerationDistance;

	/// <summary>
	/// World x up to which items may be placed: the right screen edge plus PregenerationDistance,
	/// recomputed on each UpdateSpawner call.
	/// </summary>
	internal float PregenerationPosX;

	
	[Info("Смещение объектов")]
	public Vector3 Offset;

	[Info("Игровые объекты")]
	public SpawnItem[] elements;
	/// <summary>
	/// Item chosen to spawn next; null means the next _spawn makes a fresh selection from the start
	/// point.
	/// </summary>
	private SpawnItem _predictedEntityItem;

	public override bool Initialize()
	{
		if (base.Initialize())
		{
			foreach (var sp in elements)
			{
				if(sp.spawnData)
					sp.spawnData.Initialize();
			}
			return true;
		}
		return false;
	}
	
	int spawnCount;
	float _predictedSpawnX = float.MinValue;

	public override bool Activate()
	{
		if (base.Activate())
		{
			// Values at or below 0.1 are replaced by 1, so the look-ahead window stays positive.
			if (PregenerationDistance <= 0.1f)
				PregenerationDistance = 1;
			_predictedEntityItem = null;
			_endSpawn = false;
			_spawnCount = 0;
			foreach (var se in elements)
			{
				if (se.spawnData)
					se.spawnData.Activate();
				
				se.predictedX = 0;
			}
			return true;
		}
		return false;
	}

	
	/// <summary>
	/// Seconds since a selection found no spawnable item. Starting at MaxValue means there is no
	/// initial wait, and a reset to 0 pauses updates for one second.
	/// </summary>
	float _elapsedWaitTime = float.MaxValue;
	
	public override void UpdateSpawner(LayerGenerated layerGenerated)
	{
		if (_endSpawn || IsDisabled)
			return;
		if (_elapsedWaitTime < 1.0f)
		{
			_elapsedWaitTime += Time.deltaTime;
			return;
		}
		PregenerationPosX = layerGenerated.ScreenRightEdgeWorldPosX + PregenerationDistance;
		if (_predictedSpawnX <= PregenerationPosX)
		{
			// The flag is set before this call, so _spawn still runs once, but any placement
			// search inside it stops immediately.
			if (layerGenerated.IsAfterEndMark(_predictedSpawnX))
				_endSpawn = true;
			_spawn(layerGenerated);
		}

	}

	public override void GenerateForEditor(LayerGenerated layerGenerated)
	{  
		while (layerGenerated.LastGround.EndMarkPoint.x > _predictedSpawnX && !_endSpawn && !IsDisabled)
		{
			var previousSpawnX = _predictedSpawnX;
			_spawn(layerGenerated);
			// A call that does not move the predicted x cannot make progress, so generation stops.
			if (_predictedSpawnX == previousSpawnX)
				break;
		}
	}

	private bool _inPregeneration()
	{
		// Requires a chosen item; true while its predicted x is still short of PregenerationPosX.
		return _predictedEntityItem.predictedX < PregenerationPosX;
	}

	readonly Array<SpawnItem> _candidates = new Array<SpawnItem>(16);
	/// <summary>
	/// Static, so it is shared by every spawner of this type; it is reset at the start of each
	/// selection.
	/// </summary>
	private static readonly Chance _chance = new Chance();



	/// <summary>
	/// True once the chosen item's precise position is found. It is cleared after each spawn or a
	/// failed check, so the next _spawn searches again.
	/// </summary>
	private bool _positionsCalculated = false;
	public void _spawn(LayerGenerated layerGenerated)
	{
		// A non-positive coefficient disables spawning; coefficient also scales the gaps in
		// _setNextSequenceItem.
		if (coefficient <= 0)
			return;
		if (elements == null || elements.Length == 0)
			return;
		float xLastSpawn;
		if (_predictedEntityItem == null)
		{
			_positionsCalculated = false;
			// The first pick starts at the later of the layer start mark and half the look-ahead
			// past the right edge, e.g. start 0, right edge 50 and distance 40 give 70.
			xLastSpawn = Math.Max(layerGenerated.StartMarkPoint.x,
			                      layerGenerated.ScreenRightEdgeWorldPosX + PregenerationDistance*0.5f);
			if (!_setNextSequenceItem(layerGenerated, xLastSpawn))
				return;
		}
		else
		{
			var findNew = false;
			var alreadyWasFound = false;
			// An item that fell behind the right edge is moved to half the look-ahead past the
			// left edge and searched again.
			if (_predictedEntityItem.predictedX < layerGenerated.ScreenRightEdgeWorldPosX)
			{
				_predictedEntityItem.predictedX = layerGenerated.ScreenLeftEdgeWorldPosX + PregenerationDistance*0.5f;
				alreadyWasFound = _findPosition();
				findNew = true;
			}
			else if(!_positionsCalculated)
			{
				alreadyWasFound = _findPosition();
				findNew = true;
			}
			
			if (!alreadyWasFound)
			{
				if(findNew)
					return;
				if (_positionsCalculated)
				{
					// When the stored position no longer passes CheckBeforeSpawn, the search
					// restarts from the current predicted x.
					if (!_predictedEntityItem.spawnData.CheckBeforeSpawn(_predictedEntityItem))
					{
						_positionsCalculated = false;
						_predictedSpawnX = _predictedEntityItem.predictedX;
						if (!_tryFindOffseted())
							return;
					}
				} 
				else if (!_tryFindOffseted())
					return;
			}
			
			// Items flagged checkConditionBeforeSpawn recheck their conditions just before
			// spawning; a failure discards the item and picks anew from the right edge.
			if (_predictedEntityItem.spawnData.checkConditionBeforeSpawn && !_predictedEntityItem.spawnData.CanSpawn())
			{
				_positionsCalculated = false;
				xLastSpawn = Math.Max(layerGenerated.StartMarkPoint.x,
				                      layerGenerated.ScreenRightEdgeWorldPosX + PregenerationDistance*0.5f);
				if (!_setNextSequenceItem(layerGenerated, xLastSpawn))
					return;
			}
		}
		
		// Spawn returns the x the next gap is measured from.
		xLastSpawn = _predictedEntityItem.spawnData.Spawn(this, layerGenerated, _predictedEntityItem.predictedX, _spawnCount);
		spawnCount++;
		_positionsCalculated = false;
		_setNextSequenceItem(layerGenerated, xLastSpawn);
		_spawnCount++;
	}

	private bool _tryFindOffseted()
	{
		return _findPosition() && _inPregeneration();
	}

	private bool _setNextSequenceItem(LayerGenerated layerGenerated, float lastSpawnX)
	{
		_candidates.Clear();
		_chance.Reset();
		foreach (var spawnItem in elements)
		{                                      
			var spawnData = spawnItem.spawnData;
			var canSpawn = spawnItem.spawnData.CanSpawn();
			if (canSpawn)
			{                                  
				// The gap is uniform between minimumGap and minimumGap + maximumDelta, times
				// coefficient, divided by difficulty, e.g. 10 and 20 with coefficient 1 and
				// difficulty 2 give 5 to 15.
				float gap = Rand.Range(spawnItem.minimumGap, spawnItem.minimumGap + spawnItem.maximumDelta) *coefficient / _difficulty;
				spawnItem.predictedX = lastSpawnX + gap;
				_candidates.Add(spawnItem);
				spawnItem.canSpawnFlag = true;
				_chance.Add(spawnItem.chance);
			}
		}
		// No item passed its conditions: clear the choice and start the one-second wait in
		// UpdateSpawner.
		if (_chance.Count == 0)
		{
			_predictedEntityItem = null;
			_elapsedWaitTime = 0;
			return false;
		} 
		_chance.Prepare();
		_predictedEntityItem = SpawnerUtil.GetNextObject(_chance, _candidates);
		_predictedEntityItem.spawnData.PrepareRandomValues();
		return _findPosition();
	}


	private bool _findPosition()
	{
		var findPrecisePlaceForSpawn = false;
		// Keeps asking the spawn data until it finds a place, signals the end, or the predicted x
		// leaves the look-ahead window.
		while (!findPrecisePlaceForSpawn && !_endSpawn && _inPregeneration())
		{
			findPrecisePlaceForSpawn = _predictedEntityItem.spawnData.FindPrecisePlaceForSpawn(Offset, _predictedEntityItem, ref _endSpawn);
		}

		// Stored even on failure, so UpdateSpawner retries once the window reaches this x.
		_predictedSpawnX = _predictedEntityItem.predictedX;
		if (findPrecisePlaceForSpawn)
			_positionsCalculated = true;
		return findPrecisePlaceForSpawn;
	}

	public override IEnumerator FrameLoad()
	{
		// Runs each item's spawn data FrameLoad to completion in turn, yielding every step.
		foreach (var element in elements)
		{
			var frameLoad = element.spawnData.FrameLoad();
			while (frameLoad.MoveNext())
				yield return frameLoad.Current;
		}
	}
}
