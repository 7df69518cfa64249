/*
 * Spawns again the obstacle the player last collided with. Subclasses set _lastObstacle and
 * _collisionTime. Activate turns a remembered obstacle into a prefab and an entity pool and clears
 * _lastObstacle, so one collision feeds at most one activation. GetInstance then hands out up to a
 * randomly drawn cap of instances before dropping the prefab.
 */
using Stone;
using UnityEngine;

public abstract class LastOFlybstDeathMenuSpawnItem : FlyEntityMenuSpawnItemBase
{
    public int spawnCountMin = 1;

    public int spawnCountMax = 1;

    public float durationAfterCollision = 20.0f;

    private int _spawnCountCap;
    private int _spawnCounter;

    protected BaseObstacle _lastObstacle;

    private GameObject _prefab;
    private Entity _entityPrefab;
    private ResourcePool<Entity> _gameObjectPool;
    protected float _collisionTime;

    public override bool Initialize()
    {
        _lastObstacle = null;
        _prefab = null;

        if (base.Initialize())
        {
            Game.GameOver += Game_GameOver;
            return true;
        }

        return false;
    }

    private void Game_GameOver()
    {
        // For example, with a collision at 100 s and a duration of 20, a game over at 121 s
        // forgets the obstacle, but one at 115 s keeps it.
        if (_collisionTime + durationAfterCollision < Time.time)
        {
            _lastObstacle = null;
        }
    }

    public override bool Activate()
    {
        if (base.Activate())
        {
            // The int overload of Random.Range excludes its upper bound, so adding 1 lets
            // spawnCountMax itself be drawn.
            _spawnCountCap = Random.Range(spawnCountMin, spawnCountMax + 1);
            _spawnCounter = 0;

            if (_lastObstacle)
            {
                var entity = _lastObstacle.GetComponent<Entity>();
                if (entity)
                {
                    _prefab = entity.Prefab;
                    _entityPrefab = _prefab.GetComponent<Entity>();
                    _gameObjectPool = StaticPrefabPoolResource.GetEntityPool(
                        _prefab, _entityPrefab);
                    _lastObstacle = null;
                    return true;
                }
            }

            // Activation still succeeds without a prefab. Entity is then null and GetInstance
            // returns nulls.
            _prefab = null;
            return true;
        }

        return false;
    }

    public override GameObject Entity { get { return _prefab; } }

    public override void GetInstance(out Entity entity, out GameObject prefab, out Entity entityPrefab)
    {
        if (!_prefab)
        {
            entity = null;
            prefab = null;
            entityPrefab = null;
            return;
        }

        _spawnCounter++;
        entity = _gameObjectPool.Get();

        prefab = _prefab;
        entityPrefab = _entityPrefab;

        // For example, with a cap of 2, the second call returns an instance and then clears the
        // prefab and pool, so the third call returns nulls.
        if (_spawnCounter >= _spawnCountCap)
        {
            _prefab = null;
            _entityPrefab = null;
            _gameObjectPool = null;
        }
    }
}
