/*
 * Chooses one child spawn entry per PrepareRandomValues call, by weighted chance among the
 * children whose conditions pass, and forwards later calls to that choice. Initialize and Activate
 * go to every child. FrameLoad runs each child's loader in array order and yields every step.
 * PrepareRandomValues must run first, since the forwarding methods read the chosen item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Stone;
using UnityEngine;

public sealed class SequenceSpawnCollectionElement : ConditionalSpawnData
{
    [Serializable]
    public sealed class ChancedConditionalSpawnData : IChanced
    {
        public ConditionalSpawnData spawnData;
        public int chance;
        public int Chance { get { return chance; } }
    }

    /// <summary>
    /// This is static, so all instances share one Chance object, which is reset and refilled on
    /// each PrepareRandomValues.
    /// </summary>
    private static readonly Chance _chance = new Chance();
    private ChancedConditionalSpawnData _predictedEntityItem;
    public ChancedConditionalSpawnData[] spawnDatas;

    /// <summary>
    /// Candidates and their weights in _chance are added in the same order, one pair per passing
    /// item.
    /// </summary>
    private readonly List<ChancedConditionalSpawnData> _candidates = new List<ChancedConditionalSpawnData>();

    public override bool Initialize()
    {
        if (base.Initialize())
        {
            foreach (var spawnData in spawnDatas)
            {
                spawnData.spawnData.Initialize();
            }

            return true;
        }

        return false;
    }


    public override bool Activate()
    {
        if (base.Activate())
        {
            foreach (var spawnData in spawnDatas)
            {
                spawnData.spawnData.Activate();
            }

            return true;
        }

        return false;
    }

    public override float Spawn(ConditionalDynamicSpawner conditionalDynamicSpawner, LayerGenerated layerGenerated, float posX, int count)
    {
        // The choice is read directly here, so Spawn is only meaningful after a
        // PrepareRandomValues call that found a candidate.
        return _predictedEntityItem.spawnData.Spawn(conditionalDynamicSpawner, layerGenerated, posX, count);
    }

    public override void PrepareRandomValues()
    {
        _candidates.Clear();
        _chance.Reset();

        foreach (var item in spawnDatas)
        {
            var data = item.spawnData;
            var canSpawn = data.CanSpawn();

            if (canSpawn)
            {
                // For example, chances 1, 3 and 0, with the third item failing its conditions,
                // leave two candidates weighted 1 and 3.
                _chance.Add(item.chance);
                _candidates.Add(item);
            }
        }

        _chance.Prepare();
        _predictedEntityItem = Spawners.SpawnerUtil.GetNextObject(_chance, _candidates);

        // If no candidate passes its conditions, the chosen item may be null and nothing is prepared.
        if (_predictedEntityItem != null)
            _predictedEntityItem.spawnData.PrepareRandomValues();
    }

    public override void CalculatePredictedPositions(Vector3 offset, float posX)
    {
        if (_predictedEntityItem == null)
            return;
        _predictedEntityItem.spawnData.CalculatePredictedPositions(offset, posX);
    }

    public override bool FindPrecisePlaceForSpawn(Vector3 offset, ConditionalDynamicSpawner.SpawnItem spawnItem, ref bool endSpawn)
    {
        if (_predictedEntityItem == null)
            return false;
        // Positions are recomputed from the spawn item's predicted x before the precise search, so
        // an earlier CalculatePredictedPositions call does not carry over.
        _predictedEntityItem.spawnData.CalculatePredictedPositions(offset, spawnItem.predictedX);
        return _predictedEntityItem.spawnData.FindPrecisePlaceForSpawn(offset, spawnItem, ref endSpawn);
    }

    public override bool CheckBeforeSpawn(ConditionalDynamicSpawner.SpawnItem spawnItem)
    {
        if (_predictedEntityItem == null)
            return false;
        return _predictedEntityItem.spawnData.CheckBeforeSpawn(spawnItem);
    }

    public override IEnumerator FrameLoad()
    {
        foreach (var element in spawnDatas)
        {
            var enumerator = element.spawnData.FrameLoad();
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;    
            }
        }

    }
}
