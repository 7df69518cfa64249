/*
 * Base for the spawn data that ConditionalDynamicSpawner chooses from: conditions decide whether
 * it may be picked, and subclasses find a place for the objects and spawn them.
 */
using UnityEngine;
using System.Collections;
using Stone;

public abstract class ConditionalSpawnData : Activatable
{
	[Info("Проверять условия перед спауном")]
	public bool checkConditionBeforeSpawn;

	[Info("Кондиции")]
	public Condition[] conditions;

	/// <summary>
	/// Passes when there are no conditions, or when any single condition passes.
	/// </summary>
	public bool CanSpawn()
	{
		if (conditions == null || conditions.Length == 0) 
			return true;					  
		foreach (var condition in conditions)
		{
			if (condition.Check())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the x that the next gap is measured from.
	/// </summary>
	public abstract float Spawn(ConditionalDynamicSpawner sequenceSpawner, LayerGenerated layerGenerated, float posX, int count);

	public abstract void CalculatePredictedPositions(Vector3 offset, float posX);

	public abstract bool FindPrecisePlaceForSpawn(Vector3 offset, ConditionalDynamicSpawner.SpawnItem spawnItem,
	                                              ref bool endSpawn);
	
	public abstract bool CheckBeforeSpawn(ConditionalDynamicSpawner.SpawnItem spawnItem);

	public abstract void PrepareRandomValues();

	public abstract IEnumerator FrameLoad();
}
