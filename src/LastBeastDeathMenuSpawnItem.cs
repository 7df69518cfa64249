/*
 * Menu spawn item that shows again the beast the player last hit before game over, and lets the
 * player click it for a reward. Initialize subscribes to collision and game-over events, which
 * record the last BeastObstacle and forget it if the game ended more than durationAfterCollision
 * seconds after the hit. Activate picks that obstacle's prefab when clickEffects has a matching
 * entry and sets a random instance cap. GetInstance hands out pooled instances up to the cap, and
 * a click destroys the obstacle with that prefab's own effect and passes clickReward on.
 */
using System;
using Stone;
using UnityEngine;
using Random = UnityEngine.Random;

public class LastBeastDeathMenuSpawnItem : StaticEntityMenuSpawnItemBase
{
    public MenuSpawnItem.clickEffect[] clickEffects;

    public float bonusObjectScale = 0.1f;
    public GameObject bonusObject;

    private int _spawnCountCap;
    private int _spawnCounter;
    protected BaseObstacle _lastObstacle;
    private ResourcePool<Entity> _gameObjectPool;
    private GameObject _prefab;
    private Entity _entityPrefab;

    public int spawnCountMin = 1;
    public int spawnCountMax = 1;
    public float durationAfterCollision = 20f;

    public float horizontalVelocityMinCoef = 4f;
    public float horizontalVelocityMaxCoef = 4f;

    public float verticalVelocityMinCoef = 2f;
    public float verticalVelocityMaxCoef = 6f;

    public float angularVelocityMinCoef = 30f;
    public float angularVelocityMaxCoef = 40f;

    public int clickReward = 10;

    protected float _collisionTime;


    public override bool Initialize()
    {
        _lastObstacle = null;
        _prefab = null;
        if (base.Initialize())
        {
            Game.GameOver += Game_GameOver;
            Game.PlayerGroundObstacleCollision += Game_PlayerGroundObstacleCollision;
            return true;
        }
        return false;
    }

    private void Game_PlayerGroundObstacleCollision(BaseObstacle baseObstacle)
    {
        _collisionTime = Time.time;
        // The as cast gives null for an obstacle that is not a BeastObstacle, so a later non-beast
        // hit clears an earlier beast.
        _lastObstacle = baseObstacle as BeastObstacle;
    }

    private void Game_GameOver()
    {
        // Example: a hit at 100 s with the default 20 s window survives a game over at 115 s but
        // is cleared at 125 s.
        if (_collisionTime + durationAfterCollision < Time.time)
        {
            _lastObstacle = null;
        }
    }

    public override bool Activate()
    {
        if (base.Activate())
        {
            // Integer Random.Range excludes its upper bound, hence the +1; min 1 and max 3 give a
            // cap of 1, 2 or 3.
            _spawnCountCap = Random.Range(spawnCountMin, spawnCountMax + 1);
            _spawnCounter = 0;

            if (_lastObstacle)
            {
                Entity lastEntity = _lastObstacle.GetComponent<Entity>();
                // Only prefabs listed in clickEffects qualify. Clearing _lastObstacle after use
                // means one hit feeds a single activation.
                if (lastEntity && clickEffects.FirstOrDefault(o => lastEntity.Prefab == o.prefab) != null)
                {
                    _prefab = lastEntity.Prefab;
                    _entityPrefab = _prefab.GetComponent<Entity>();
                    _gameObjectPool = StaticPrefabPoolResource.GetEntityPool<Entity>(_prefab, _entityPrefab);
                    _lastObstacle = null;
                    return true;
                }
            }
            // Activation still succeeds with no prefab, and GetInstance then returns nulls.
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

        ++_spawnCounter;
        entity = _gameObjectPool.Get();
        prefab = _prefab;
        entityPrefab = _entityPrefab;

        // Reaching the cap drops the prefab and pool, so later calls return nulls until Activate
        // picks again.
        if (_spawnCounter >= _spawnCountCap)
        {
            _prefab = null;
            _entityPrefab = null;
            _gameObjectPool = null;
        }
    }

    internal override void OnEntityClicked(GameObject gameObject)
    {
        BaseObstacle baseObstacle = gameObject.GetComponent<BaseObstacle>();
        if (baseObstacle)
        {
            Vector2 velocity = new Vector2(Random.Range(horizontalVelocityMinCoef, horizontalVelocityMaxCoef), Random.Range(verticalVelocityMinCoef, verticalVelocityMaxCoef));
            Vector3 angularVelocity = new Vector3(1, 1, Random.Range(angularVelocityMinCoef, angularVelocityMaxCoef));
            Entity entity = gameObject.GetComponent<Entity>();
            // The effect is looked up by the clicked entity's prefab, so each beast prefab can
            // have its own effect. No matching entry, or an entry without an effect object, gives
            // a null pool.
            var effect = clickEffects.FirstOrDefault(e => e.prefab == entity.Prefab);
            ResourcePool<GameObjectContainer> clickEffectPool = effect != null && effect.effect
                ? StaticPrefabPoolResource.Get<GameObjectContainer>(effect.effect, () =>
                {
                    var instance = Stone.Util.Instantiate(effect.effect);
                    return new GameObjectContainer
                    {
                        GameObject = instance,
                        Emitters = instance.GetComponentsInChildren<ParticleEmitter>()
                    };
                })
                : null;
            _destroyObstacle(baseObstacle, clickEffectPool, ref velocity, ref angularVelocity, bonusObject, bonusObjectScale);           
            
            // Passes clickReward, 10 by default, where the other clickable items pass a fixed 1.
            Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, clickReward);
        }
    }

    internal override MenuSpawnItem.EntityData Spawn()
    {
        MenuSpawnItem.EntityData instance = base.Spawn();
        if (instance.entity == null)
            return instance;

        _createButtonComponents(ref instance, 1);

        return instance;

    }
}
