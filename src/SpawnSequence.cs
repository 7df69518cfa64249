/*
 * Base for one kind of run placed by SequenceSpawner. Activate caches the prefab's Entity and an
 * entity pool, and GetInstance draws from that pool, so Activate must come first. Subclasses
 * implement Spawn and return the x after their run.
 */
using System.Linq;
using Stone;
using UnityEngine;

public abstract class SpawnSequence : Activatable
{
    [Info("Объект", "Объект из ассетов для выставления на поле")]
    public GameObject prefab;

    protected Entity _entityPrefab;

    private ResourcePool<Entity> _resourcePool;

    [Info("Кондиции")]
    public Condition[] conditions;

    /// <summary>
    /// Inclusive bounds for the number of objects in one run, as GroundSpawnSequence draws it.
    /// </summary>
    public int CountMin;
    public int CountMax;

    /// <summary>
    /// SequenceSpawner draws the gap before this sequence from minimumGap to minimumGap +
    /// maximumDelta, then scales it.
    /// </summary>
    [Info("Минимальное расстояние", "Минимальная позиция объекта по высоте")]
    public float minimumGap = 10;

    [Info("Максимальное дельта", "Максимальная позиция объекта по высоте")]
    public float maximumDelta = 20;

    public abstract float Spawn(SequenceSpawner sequenceSpawner, LayerGenerated layerGenerated, GameObject prefab, float posX, int count);

    internal Entity GetInstance()
    {
        return _resourcePool.Get();
    }

    public override bool Activate()
    {
        if (base.Activate())
        {
            _entityPrefab = prefab.GetComponent<Entity>();
            _resourcePool = StaticPrefabPoolResource.GetEntityPool(prefab, _entityPrefab);
            return true;
        }

        return false;
    }

    public bool CanSpawn()
    {
        // An empty array also passes, since All returns true when there are no elements.
        return conditions == null || conditions.All(c => c.Check());
    }
}
