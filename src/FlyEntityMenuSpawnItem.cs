/*
 * Flying menu spawn item for a single prefab. Activate looks up the prefab's Entity and its shared
 * pool, and every GetInstance call takes a fresh entity from that pool with no cap on the count.
 */
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

public class FlyEntityMenuSpawnItem : FlyEntityMenuSpawnItemBase
{
    public GameObject prefab;

    private Entity _entityPrefab;
    private ResourcePool<Entity> _gameObjectPool;

    public override bool Activate()
    {
        if (base.Activate())
        {
            _entityPrefab = prefab.GetComponent<Entity>();
            _gameObjectPool = StaticPrefabPoolResource.GetEntityPool<Entity>(prefab, _entityPrefab);
            return true;
        }
        return false;
    }

    public override GameObject Entity { get { return prefab; } }

    public override void GetInstance(out Entity entity, out GameObject prefab, out Entity entityPrefab)
    {
        entity = _gameObjectPool.Get();
        prefab = this.prefab;
        entityPrefab = _entityPrefab;
    }
}
