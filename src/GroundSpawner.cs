/*
 * Places pooled entities along a ground piece. Spawn queues a coroutine that walks the ground from
 * left to right, each time picking a weighted entity that differs from the previous pick. It
 * advances by a random gap and puts the entity on the ground surface at a random, optionally
 * stepped depth. When the next pick would land beyond the ground's width, it is saved in per-layer
 * predicted data keyed by the ground's integer z, and the next piece with that key starts from
 * that entity at that world x. FrameLoad warms materials and pools ahead of play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spawners;
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

public class GroundSpawner : GroundSpawnerBase
{
    [Info("Игровые объекты")]
    public SpawnData[] entities;

    [Info("Шаг по глубине")]
    public float zStep;

    /// <summary>
    /// Index of the previous pick, passed to GetNextObjectDifferent; Activate resets it to -1.
    /// </summary>
    private int _lastIndex;

    public override bool Initialize()
    {
        if (base.Initialize())
        {
            SpawnerUtil.ActivateSpawner(ref _chance, entities);
            return true;
        }
        return false;
    }

    public override bool Activate()
    {
        if (base.Activate())
        {
            _lastIndex = -1;
            _spawnCount = 0;
            return true;
        }
        return false;
    }
    
    public override void Spawn(Ground ground, float xStart, float xEnd)
    {
        // Gaps are multiplied by coefficient, so a coefficient of zero or less would give no
        // forward progress; such spawners place nothing.
        if (coefficient <= 0 || IsDisabled)
            return;
        if (entities == null || entities.Length == 0)
            return;
        // The work runs later through the spawner queue, not inside this call.
        Spawner.AddToQueue(_spawnEntities(ground));
    }

    private SpawnData _getNextEntityData(ref float localPosX)
    {
        SpawnData nextEntityData = SpawnerUtil.GetNextObjectDifferent(_chance, entities, ref _lastIndex);
        // Gap example: minimumGap 10, maximumDelta 20, coefficient 1 and _difficulty 2 give a
        // random 10..30, halved to 5..15. A higher difficulty packs entities closer together.
        float nextEntityGap = Random.Range(nextEntityData.minimumGap, nextEntityData.minimumGap + nextEntityData.maximumDelta) * coefficient / _difficulty;
        // With the Edges style, the next entity's half-width is added on top of the gap.
        if (nextEntityData.gapStyle == SpawnData.GapStyle.Edges && nextEntityData._entityPrefab != null)
            nextEntityGap += nextEntityData._entityPrefab.Bounds.extents.x;
        localPosX += nextEntityGap;
        return nextEntityData;
    }
    
    private void _spawnEntity(LayerGenerated layerGenerated, Ground ground, SpawnData nextEntityData, Vector3 startPos, float localPosX, ref float lastZ)
    {
        if (!nextEntityData.entity || !layerGenerated)
            return;
        
        GameObject prefabObject = nextEntityData.entity;
        Entity prefabEntity = nextEntityData._entityPrefab;
        
        // compute scale
        Vector3 prefabScale = prefabObject.transform.localScale;
        Vector3 nextEntityScale;
        if (!nextEntityData.uniformScale)
            nextEntityScale = new Vector3(Random.Range(nextEntityData.scaleMin.x, nextEntityData.scaleMax.x) * prefabScale.x,
                Random.Range(nextEntityData.scaleMin.y, nextEntityData.scaleMax.y) * prefabScale.y, 1);
        else
        {
            float uniformScale = Random.Range(nextEntityData.scaleMin.x, nextEntityData.scaleMax.x) * prefabScale.x;
            nextEntityScale = new Vector3(uniformScale, uniformScale, uniformScale);
        }

        // решает проблемы, связанные с убийством земли ниже 0 координаты x
        if (prefabEntity != null)
        {
            // Example: bounds min.x of -2, x scale 1.5 and localPosX 1 give -2. localPosX then
            // moves to 3, so the left bound sits at ground x 0.
            var entityX = prefabEntity.Bounds.min.x * nextEntityScale.x + localPosX;
            if (entityX < 0)
                localPosX -= entityX;
        }

        
        Vector3 groundPos, normal;
        if (nextEntityData.lowerEdge == SpawnData.LowerEdge.Width)
        {
            // Width mode takes the lowest ground y among the points visited from half a width left
            // of localPosX, and rests the entity there.
            float minPosY = float.MaxValue;
            
            bool overStep = false;
            float xStop = localPosX + prefabEntity.Bounds.extents.x;
            Vector3 p0 = new Vector3();
            Vector3 p1 = new Vector3();
            ground.IterateGroundPoints(localPosX - prefabEntity.Bounds.extents.x, new StructIterator<Vector3>(
                (ref Vector3 p, int index) =>
                {
                    minPosY = Mathf.Min(minPosY, p.y);
                    p0 = p1;
                    p1 = p;
                    // p0 and p1 hold the last two points visited. The result is true only from the
                    // second consecutive point beyond xStop, because the old overStep is read
                    // before the assignment.
                    return overStep & (overStep = xStop < p.x);
                })); 
                
                
            
            // Rotating the last segment by 90 degrees counterclockwise gives its normal; a flat
            // segment (1, 0) becomes (0, 1), pointing up.
            normal = p1 - p0;
            Vector3 swap = normal;
            swap.Set(-normal.y, normal.x, 0);
            normal = swap;
            normal.Normalize();
            
            groundPos = startPos;
            groundPos.x += localPosX;
            groundPos.y = startPos.y + minPosY;
        }
        else
        {
            groundPos = new Vector3();
            normal = new Vector3();
            // Center mode samples the ground height and normal at the single point localPosX.
            ground.GetGroundLocalPositionAndNormalAt(localPosX, ref groundPos, ref normal);
            groundPos += startPos;
        }
        
        // align to ground
        if (!SpawnerUtil.CheckGroundAlignmentAngle(nextEntityData.alignToGround, ref normal, nextEntityData.angleRange))
            return;
        
        // instantiate
        Entity entity = nextEntityData.GetInstance();
        Transform entityTransform = entity.transform;
        // Parenting to the generated layer makes the instance move with that layer, which also
        // registers it below.
        entityTransform.parent = layerGenerated.transform;
        entityTransform.localScale = nextEntityScale;
        
        // compute groundPos
        groundPos += prefabObject.transform.position + Offset;
        groundPos.y += Random.Range(nextEntityData.yMin, nextEntityData.yMax);
        // The spawner-wide zStep wins, and the per-entity zStep is used only when the spawner's is
        // zero. If both are zero, depth is a plain random value.
        float step = zStep;
        if (step == 0)
            step = nextEntityData.zStep;
        if (step == 0)
            groundPos.z += Random.Range(nextEntityData.zMin, nextEntityData.zMax);
        else
        {
            float nextZ = UnityEngine.Random.Range(nextEntityData.zMin, nextEntityData.zMax);
            float delta = nextZ - nextEntityData.zMin;
            // Depth snaps down to a multiple of step above zMin. For example, zMin 0, zMax 3, step
            // 1 and a roll of 2.4 give 2 steps and a depth offset of 2.
            int steps = (int)(delta / step);
            groundPos.z += nextEntityData.zMin + steps * step;

            float length = nextEntityData.zMax - nextEntityData.zMin;
            if (length > zStep)
            {
                // If this depth repeats the previous entity's, it moves one step deeper, or one
                // step back when already at the last step. In the example, an offset of 2 that
                // repeats moves to 3, since stepsMax is 3.
                if (groundPos.z == lastZ)
                {
                    int stepsMax = (int) (length / step);
                    if (steps < stepsMax)
                        groundPos.z += step;
                    else if (steps > 0)
                        groundPos.z -= step;
                    else
                        Debug.LogWarning("Не могу сделать шаг, слишком маленькая дельта Мин-Макс", this);
                }
            }
            else
                Debug.LogWarning("Не могу сделать шаг, слишком маленькая дельта Мин-Макс", this);
            lastZ = groundPos.z;
        }

        
        // set position
        entityTransform.position = groundPos;
        
        // align to ground
        if (nextEntityData.alignToGround)
            entityTransform.up = normal;
        
        // The layer receives the entity with its prefab, and _spawnCount counts placements since
        // Activate.
        layerGenerated.AddEntity(entity, prefabEntity);
        ++_spawnCount;
    }

    private IEnumerator _spawnEntities(Ground ground)
    {
        // Yielding first pushes all work to a later step of the spawner queue.
        yield return 0;
        
        Transform groundTransform = ground.transform;
        float groundWidth = ground.Width;
        Vector3 groundPos = groundTransform.position;
        // The truncated z keys the carried-over prediction, so pieces whose z truncates to the
        // same value share one entry.
        int groundPosInt = (int)groundPos.z;

        if (!ground.enabled)
            yield break;
        var layerGenerated = Stone.Util.GetParentComponent<LayerGenerated>(ground);
        Dictionary<int, PredictedSpawnData<SpawnData>> predictedSpawnDatas;
        var predictedSpawnData = Game.instance.GetOrCreateCustomLayerData(
            this, groundPosInt, out predictedSpawnDatas);
        
       
        float localPosX = 0;
        float lastZ = float.MinValue;
        SpawnData nextEntityData = null;
        // A saved prediction applies only when its world x is not left of this ground's start. If
        // it also lies before the ground's end point and a LayerGenerated parent exists, that
        // entity is placed first; otherwise the coroutine stops without spawning.
        if (predictedSpawnData.EntitySpawnData != null && predictedSpawnData.PositionX >= ground.transform.position.x)
        {
            if (ground.EndPoint.x > predictedSpawnData.PositionX && layerGenerated)
            {
                nextEntityData = predictedSpawnData.EntitySpawnData;
                localPosX = predictedSpawnData.PositionX - groundPos.x;
                lastZ = predictedSpawnData.LastZ;
                _spawnEntity(layerGenerated, ground, nextEntityData, groundPos, localPosX, ref lastZ);
                nextEntityData = _getNextEntityData(ref localPosX);
                yield return 0;
            }
            else
                yield break;
        }
        else
        {
            // Without a prediction, placement starts at the ground's start mark converted to local
            // x, and the first gap is added before the first entity.
            localPosX = ground.StartMarkPoint.x - ground.transform.position.x;
            nextEntityData = _getNextEntityData(ref localPosX);
        }

        while (ground.enabled && nextEntityData != null)
        {
            // The entity that does not fit is not spawned here; it is saved with its world x and
            // last depth for the next ground piece.
            if (localPosX > groundWidth)
            {
                predictedSpawnDatas[groundPosInt] = new PredictedSpawnData<SpawnData>
                                                        {
                                                            EntitySpawnData = nextEntityData, 
                                                            PositionX = groundPos.x + localPosX, 
                                                            LastZ = lastZ
                                                        };
                break;
            }
            _spawnEntity(layerGenerated, ground, nextEntityData, groundPos, localPosX, ref lastZ);
            nextEntityData = _getNextEntityData(ref localPosX);
            yield return 0;
        }
    }
    
    public override IEnumerator FrameLoad()
    {
        // SequentialFrameLoader.ForceStop ends the warm-up early, between entries.
        for (int i = 0; i < entities.Length && !SequentialFrameLoader.ForceStop; ++i)
        {
            SpawnData spawnData = entities[i];

            if (spawnData.entity.renderer && spawnData.entity.renderer.sharedMaterial)
            {
                SequentialFrameLoader.LoadMaterial(spawnData.entity.renderer.sharedMaterial);
                yield return 0;

                // One instance is taken and returned to the cache at once, leaving it there for
                // later spawns.
                Entity entity = spawnData.GetInstance();
                entity.ReturnEntityToCache();
                
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Per-entity placement settings; entity, _entityPrefab and GetInstance used above come from
    /// the generic base.
    /// </summary>
    [Serializable]
    public class SpawnData : global::SpawnData<Entity>
    {
        [Info("Минимум по высоте", "Минимальная позиция объекта по высоте")]
        public float yMin;
        
        [Info("Максимум по высоте", "Максимальная позиция объекта по высоте")]
        public float yMax;
            
        [Info("Минимум по глубине", "Минимальная позиция объекта по глубине")]
        public float zMin;
        
        [Info("Максимум по глубине", "Максимальная позиция объекта по глубине")]
        public float zMax;

        [Info("Шаг по глубине")]
        public float zStep;

        [Info("Привязывать к земле")]
        public bool alignToGround;

        [Info("Угол спауна")]
        public float angleRange;
        
        [Info("Нижний край объекта", "Center - центр,  Width - ширина")]
        public LowerEdge lowerEdge;
        
        [Info("Расстояния между объектами", "Расстояния между объектами. Edges - расстояние между краями,  Width - - расстояние между центрами")]
        public GapStyle gapStyle;
        
        [Info("Минимальное расстояние", "Минимальная позиция объекта по высоте")]
        public float minimumGap = 10;
        
        [Info("Максимальное дельта", "Максимальная позиция объекта по высоте")]
        public float maximumDelta = 20;
        
        [Info("Пропорциональный скейл", "Фиксированные пропорции скейла.")]
        public bool uniformScale = true;
        
        [Info("Минимальный скейл", "Минимальный скейл объекта. \nПри включённом пропорциональном скейле учитывается x координата.")]
        public Vector2 scaleMin = new Vector2(1, 1);
        
        [Info("Максимальный скейл", "Максимальный скейл объекта. \nПри включённом пропорциональном скейле учитывается x координата.")]
        public Vector2 scaleMax = new Vector2(1, 1);


        public enum GapStyle
        {
            Edges,
            Center
        }
        
        public enum LowerEdge
        {
            Center,
            Width
        }
    }
}
