/*
 * Releases moving entities beside the screen, one per cycle, once a random wait has passed and
 * earlier entities have left the screen. Activate sets up _chance and picks the first EntityData.
 * Each UpdateSpawner counts the wait, drops off-screen entities and, when none remain, spawns the
 * pending data's entity and picks the next one, which restarts the wait. _generate places the
 * entity at a random height above the ground and registers it with the layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Spawners;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Stone;

public class DynamicEntitySpawner : DynamicSpawner
{
	[Serializable]
	public sealed class EntityData : SpawnData<DynamicEntity>
	{
		public float minGroundDeltaY;
		public bool spawnBefore = false;
		public bool spawnAfter = false;
		public float velocity = 30;
		public float timeGap = 3;
		public float timeDelta = 3;
		public float screenEdgeOffset = 20;
		public float screenEdgeRemoveRange = 200;
	}
		
	/// <summary>
	/// Entities spawned here that are still on screen; a new spawn waits until this list is empty.
	/// </summary>
	private readonly List<Entity> _entities = new List<Entity>();
   
	public int count = 1;
	private int _lastIndex = -1;
	public bool PlayerInLayer;

	public EntityData[] entities;
	private Chance _chance;

	[NonSerialized] public int GameVersion;

	public override bool Activate()
	{
		if (base.Activate())
		{
			SpawnerUtil.ActivateSpawner(ref _chance, entities);
			_setNextDynamicEntity();
			return true;
		}
		return false;
	}

	public void Reset()
	{
		// Activate does nothing again within the same Game.RuntimeVersion, so this picks a new
		// entity only after that value changes.
		Activate();
	}


	private float _elapsedTime = 0f;

	private float _waitTime = 0;
	private EntityData _nextEntityData;

	private EntityData _getNextObject()
	{
		var index = _chance.RollUnity();
		// An immediate repeat gets one reroll, so repeats are less likely but still possible.
		if (index == _lastIndex)
			index = _chance.RollUnity();

		_lastIndex = index;
		return entities[index];
	}

	private void _setNextDynamicEntity()
	{                                                
		_nextEntityData = _getNextObject();
		if (_nextEntityData == null)
			return;
		
		_elapsedTime = 0;
		// The wait is timeGap plus a random part of timeDelta, scaled by coefficient and
		// divided by difficulty.
		_waitTime = Random.Range(_nextEntityData.timeGap, _nextEntityData.timeGap + _nextEntityData.timeDelta)*coefficient/Difficulty;
	}
	
	public override void UpdateSpawner(LayerGenerated layerGenerated)
	{  
		if ((PlayerInLayer && Game.player.stage.PlayLayer != layerGenerated) || (IsDisabled))
			return;

		if (_elapsedTime < _waitTime)
		{
			_elapsedTime += Time.deltaTime;
			return;
		}

		var xPos = layerGenerated.ScreenRightEdgeWorldPosX;
		
		for(var i = _entities.Count - 1; i >= 0; i--)
		{
			var e = (DynamicEntity)_entities[i];
			if(e.OutOffScreen)
				_entities.SwapRemove(i);
		}
		if (_entities.Count == 0)
		{
			// The pending data is spawned below, while _setNextDynamicEntity already picks the
			// next one and restarts the wait.
			var prev = _nextEntityData;	   
			_setNextDynamicEntity();
			if (prev != null)
			{
				if (prev.entity == null)
					return;	
				// With both sides allowed, a coin flip picks the right edge plus the offset or the
				// left edge minus the offset; with neither flag set, the left side is used.
				if (prev.spawnAfter && prev.spawnBefore)
				{
					var rand = Random.Range(0, 2);
					if(rand == 0)
						_generate(layerGenerated, xPos + prev.screenEdgeOffset, prev);
					else
						_generate(layerGenerated, layerGenerated.ScreenLeftEdgeWorldPosX - prev.screenEdgeOffset, prev);
				}
				else if (prev.spawnAfter)
				{
					_generate(layerGenerated, xPos + prev.screenEdgeOffset, prev);
				}
				else
					_generate(layerGenerated, layerGenerated.ScreenLeftEdgeWorldPosX - prev.screenEdgeOffset, prev);
			}
		}
	}

	public override void GenerateForEditor(LayerGenerated layerGenerated)
	{
	}

	private void _generate(LayerGenerated layerGenerated, float xPos, EntityData entityData)
	{
		var pos = new Vector3();
		var normal = new Vector3();
		PhaseGenerated phase;
		StageGenerated stage;
		Game.instance.GetGroundPositionAndNormalAt(xPos, ref pos, ref normal, out phase, out stage, false, false);
		// With PlayerInLayer set, ground that belongs to another layer's stage cancels the spawn.
		if (PlayerInLayer && (stage == null || stage.PlayLayer != layerGenerated))
		{
			return;
		}

		var entity = (DynamicEntity)entityData.GetInstance();
		
		if (entity == null)
			return;
		// Height is random between minGroundDeltaY above the ground and the vehicle's maxAltitude
		// less that margin, e.g. ground 5, margin 10 and altitude 100 give 15 to 95.
		var minHeight = pos.y + entityData.minGroundDeltaY;
		var maxHeight = pos.y + Game.player.vehicle.param.maxAltitude - entityData.minGroundDeltaY;
		pos.y = Random.Range(minHeight, maxHeight);
		pos.x = xPos;
		var t = entity.transform;
		t.parent = layerGenerated.transform;
		t.position = pos;
		_entities.Add(entity);
		entity.velocity = entityData.velocity;
		entity.screenEdgeRemoveRange = entityData.screenEdgeRemoveRange;
		entity.minGroundDeltaY = entityData.minGroundDeltaY;
		layerGenerated.AddEntity(entity, entityData._entityPrefab);
	}
	
	public override System.Collections.IEnumerator FrameLoad()
	{
		yield break;
	}
}
