/*
 * Menu spawn item for flying entities the player can click. Initialize builds one pooled click
 * effect, and Spawn adds button components to each spawned entity. When a clicked entity holds a
 * BaseObstacle, it is destroyed with a random launch velocity and TriggerPlayerChangeThought is
 * called with an amount of 1.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ClickableDynamicFlyEntityMenuSpawnItem : FlyEntityMenuSpawnItem
{
    public GameObject clickEffect;
    public float bonusObjectScale = 0.1f;
    public GameObject bonusObject;

    public float colliderScale = 1f;

    public float horizontalVelocityMinCoef = 4f;
    public float horizontalVelocityMaxCoef = 4f;

    public float verticalVelocityMinCoef = 2f;
    public float verticalVelocityMaxCoef = 6f;

    public float angularVelocityMinCoef = 30f;
    public float angularVelocityMaxCoef = 40f;

    /// <summary>
    /// Stays null when no clickEffect is assigned, and that null is passed to _destroyObstacle as
    /// it is.
    /// </summary>
    internal Stone.ResourcePool<GameObjectContainer> _clickEffectPool;

    public override bool Initialize()
    {
        if (base.Initialize())
        {
            if (clickEffect)
            {
                _clickEffectPool = StaticPrefabPoolResource.Get<GameObjectContainer>(clickEffect, () =>
                {
                    var instance = Stone.Util.Instantiate(clickEffect);
                    return new GameObjectContainer
                    {
                        GameObject = instance,
                        Emitters = instance.GetComponentsInChildren<ParticleEmitter>()
                    };
                });
            }
            return true;
        }
        return false;
    }

    internal override void OnEntityClicked(GameObject gameObject)
    {
        BaseObstacle baseObstacle = gameObject.GetComponent<BaseObstacle>();
        if (baseObstacle)
        {
            // Random.Range on floats includes both ends. With the default horizontal bounds of 4
            // and 4, the horizontal speed is always 4, while the vertical speed falls anywhere in
            // 2..6.
            Vector2 velocity = new Vector2(Random.Range(horizontalVelocityMinCoef, horizontalVelocityMaxCoef), Random.Range(verticalVelocityMinCoef, verticalVelocityMaxCoef));
            Vector3 angularVelocity = new Vector3(1, 1, Random.Range(angularVelocityMinCoef, angularVelocityMaxCoef));
            _destroyObstacle(baseObstacle, _clickEffectPool, ref velocity, ref angularVelocity, bonusObject, bonusObjectScale);     
            Game.TriggerPlayerChangeThought(Game.ChangeThoughtSource.RealMoneyShop, 1);
        }
    }

    internal override MenuSpawnItem.EntityData Spawn()
    {
        MenuSpawnItem.EntityData instance = base.Spawn();
        if (instance.entity == null)
            return instance;

        // An entity missing from the base spawn is returned without a button. colliderScale is the
        // one setting that sets this item apart from the non-flying clickable item, which passes a
        // fixed 1.
        _createButtonComponents(ref instance, colliderScale);
        return instance;

    }
}
