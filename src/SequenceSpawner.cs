/*
 * Fills a generated layer with runs of objects. It keeps one predicted next item and the x where
 * it starts. Each _spawn lets that item's SpawnSequence place a run, takes the x it returns, then
 * picks the next item by weighted chance and adds a random gap. UpdateSpawner spawns while the
 * screen's right edge plus PregenerationDistance reaches the predicted x, and GenerateForEditor
 * spawns up to the last ground's end mark. _endSpawn stops further calls.
 */
using System;
using System.Collections;
using System.Linq;
using Spawners;
using Stone;
using UnityEngine;

public class SequenceSpawner : DynamicSpawner
{
    [Serializable]
    public sealed class SequenceItem : IChanced, ISpawnData
    {
        [Info("Объект", "Объект из ассетов для выставления на поле")]
        public GameObject prefab;
        public SpawnSequence sequence;
		
        internal Entity _Entity;

        [Info("Шанс выставления", "Шанс выставления в относительных единицах")]
        public int chance;

        public int Chance { get { return chance; } }

        /// <summary>
        /// Caches the prefab's Entity, activates the sequence and reports success in every case.
        /// </summary>
        public bool Activate()
        {
            _Entity = prefab.GetComponent<Entity>();
            sequence.Activate();
            return true;
        }

        public GameObject Entity { get { return prefab; } }
    }

    public float PregenerationDistance;

    [Info("Смещение объектов")]
    public Vector3 Offset;

    [Info("Игровые объекты")]
    public SequenceItem[] sequences;

    /// <summary>
    /// Starting at float.MinValue makes the first UpdateSpawner check pass, and the first _spawn
    /// resets the value to the layer's start mark.
    /// </summary>
    private float _predictedSpawnX = float.MinValue;

    private bool _endSpawn;
    private Chance _chance;
    private SequenceItem _predictedEntityItem;


    public override bool Activate()
    {
        if (base.Activate())
        {
            SpawnerUtil.ActivateSpawner(ref _chance, sequences);
            return true;
        }

        return false;
    }

    public override void UpdateSpawner(LayerGenerated layerGenerated)
    {
        if (!_endSpawn)
        {
            if (layerGenerated.ScreenRightEdgeWorldPosX + PregenerationDistance >= _predictedSpawnX)
            {
                // The end flag is set before this call, so one more run is spawned starting past
                // the end mark.
                if (layerGenerated.IsAfterEndMark(_predictedSpawnX))
                {
                    _endSpawn = true;
                }

                _spawn(layerGenerated);
            }
        }
    }

    public override void GenerateForEditor(LayerGenerated layerGenerated)
    {
        while (layerGenerated.LastGround.EndMarkPoint.x > _predictedSpawnX && !_endSpawn)
        {
            var previousSpawnX = _predictedSpawnX;
            _spawn(layerGenerated);
            // A spawn that leaves the predicted x unchanged, for example when no candidate passes
            // or the coefficient is zero, would make this loop repeat forever, so it stops
            // instead.
            if (!_endSpawn && _predictedSpawnX == previousSpawnX)
            {
                break;
            }
        }
    }

    public void _spawn(LayerGenerated layerGenerated)
    {
        // A non-positive coefficient disables spawning, which also keeps _setNextSequenceItem from
        // producing a zero or negative gap.
        if (coefficient <= 0.0f)
        {
            return;
        }

        if (sequences == null || sequences.Length == 0)
        {
            return;
        }

        // On the first call, the gap to the first item is measured from the layer's start mark.
        if (_predictedEntityItem == null)
        {
            _predictedSpawnX = layerGenerated.StartMarkPoint.x;
            _setNextSequenceItem();
        }

        if (_predictedEntityItem == null)
        {
            _endSpawn = true;
            return;
        }

        SequenceItem candidate = null;

        // If the predicted item fails its conditions, a sequence that can spawn is spawned in its
        // place.
        if (_predictedEntityItem.sequence.conditions
         == null || _predictedEntityItem.sequence.conditions.All(c => c.Check()))
        {
            candidate = _predictedEntityItem;
        }
        else
            foreach (var seq in sequences)
            {
                // Every passing sequence overwrites candidate, so the last one in array order is
                // used.
                if (seq.sequence && seq.sequence.CanSpawn())
                {
                    candidate = seq;
                }
            }

        if (candidate == null)
        {
            return;
        }

        _predictedSpawnX = candidate.sequence.Spawn(this, layerGenerated, candidate.prefab, _predictedSpawnX, _spawnCount);
        _setNextSequenceItem();

        this._spawnCount++;
    }

    private void _setNextSequenceItem()
    {
        var item = SpawnerUtil.GetNextObject(_chance, sequences, i =>
        {
            var seq = sequences[i];
            return seq.prefab && seq.sequence.CanSpawn();
        });

        // On the first call, the item stays null and _spawn then ends spawning. Later failures
        // keep the previous item and x.
        if (item == null)
        {
            Debug.LogError("Ни какие секвенции не проходят условия или список секвенций пуст", this);
            return;
        }

        var sequence = item.sequence;

        if (!sequence)
        {
            Debug.LogError("Элемент спаунера содержит нулевую секвенцию", this);
            return;
        }

        // For example, minimumGap 10, maximumDelta 20, coefficient 1 and _difficulty 2 give a gap
        // of 5 to 15, so a higher difficulty packs runs closer.
        var gap = UnityEngine.Random.Range(sequence.minimumGap, sequence.minimumGap + sequence.maximumDelta) * coefficient/_difficulty;

        _predictedEntityItem = item;
        _predictedSpawnX += gap;
    }

    public override IEnumerator FrameLoad()
    {
        yield break;
    }
}
