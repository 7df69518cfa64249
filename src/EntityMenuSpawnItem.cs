/*
 * Static menu spawn item that yields at most one pooled instance of its prefab per activation.
 * Activate resolves the prefab's Entity, fetches the matching pool and clears the spawned flag.
 * GetInstance then hands out one entity and returns nulls until the next Activate.
 */
using Stone;
using UnityEngine;

public class EntityMenuSpawnItem : StaticEntityMenuSpawnItemBase
{
    public GameObject prefab;
    protected Entity _entityPrefab;
    private ResourcePool<Entity> _gameObjectPool;
    private bool _spawned = false;

    public override bool Activate()
    {
        if (base.Activate())
        {
            _spawned = false;
            _entityPrefab = prefab.GetComponent<Entity>();
            _gameObjectPool = StaticPrefabPoolResource.GetEntityPool<Entity>(prefab, _entityPrefab);
            return true;
        }
        return false;
    }

    public override GameObject Entity { get { return prefab; } }

    public override void GetInstance(out Entity entity, out GameObject prefab, out Entity entityPrefab)
    {
        if (_spawned)
        {
            entity = null;
            prefab = null;
            entityPrefab = null;
            return;
        }
        _spawned = true;
        entity = _gameObjectPool.Get();
        prefab = this.prefab;
        entityPrefab = _entityPrefab;
    }
}
