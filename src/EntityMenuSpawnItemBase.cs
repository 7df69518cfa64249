/*
 * Builds and handles entities for the menu background. Spawn gets an instance from the subclass's
 * GetInstance, puts the whole hierarchy on layer 9, activates it, lets the subclass place it
 * through _setTransform, and returns an EntityData that links the instance, its prefab Entity and
 * this item. Subclasses make the result clickable with _createButtonComponents. Their click
 * handlers call _destroyObstacle, which may add a click effect and a bonus entity. These three
 * helpers all use menuBackgroundManager, so it must be set before they run.
 */
using Stone;
using UnityEngine;

public abstract class EntityMenuSpawnItemBase : MenuSpawnItem
{
    protected abstract void _setTransform(Transform instanceTransform, Entity prefabEntity);

    internal override EntityData Spawn()
    {
        GameObject prefab;
        Entity entityPrefab;
        Entity entity;
        GetInstance(out entity, out prefab, out entityPrefab);

        // When GetInstance yields no entity, a default EntityData with a null entity is returned,
        // and the caller must check entity before using it.
        if (!entity)
        {
            return new EntityData();
        }

        var scale = entity.transform.localScale;
        entity.transform.localScale = scale;

        var obj = entity.gameObject;
        obj.ProcessWithChildren(g => g.layer = 9);
        obj.SetActiveRecursively(true);

        var entityData = new EntityData
        {
            entity = entity,
            _EntityData = this,
            prefabEntity = entityPrefab
        };

        var instanceTransform = obj.transform;

        _setTransform(instanceTransform, entityPrefab);

        return entityData;
    }

    protected internal virtual void _destroyObstacle(BaseObstacle obstacle, ResourcePool<GameObjectContainer> clickEffectPool, ref Vector2 velocityMultiplicator, ref Vector3 angularVelocity, GameObject bonusObject = null, float bonusObjectScale = 0)
    {
        var instance = obstacle.gameObject;

        obstacle.MenuCrush(ref velocityMultiplicator, ref angularVelocity);

        var pos = instance.transform.position;
        // Reparenting keeps the world position. Then z is set to the manager's z and moved 0.4
        // along negative local z. pos keeps the manager's z, so the click effect and the bonus are
        // placed from that point rather than from the offset obstacle.
        instance.transform.parent = menuBackgroundManager.transform;
        pos.z = menuBackgroundManager.transform.position.z;
        instance.transform.position = pos;
        instance.transform.localPosition += new Vector3(0, 0, -0.4f);

        if (clickEffectPool != null)
        {
            _createClickEffect(clickEffectPool, ref pos);
        }

        // The bonus entity comes from the pool for the bonus prefab and sits 10 units along
        // negative local z. It is registered with the manager with speed 0.1 and acceleration 2.
        if (bonusObject)
        {
            var prefab = bonusObject;
            var pool = StaticPrefabPoolResource.GetEntityPool<Entity>(prefab, null);
            var entity = pool.Get();
            entity.transform.parent = menuBackgroundManager.transform;
            entity.transform.position = pos;
            entity.transform.localPosition += new Vector3(0, 0, -10);
            entity.gameObject.ProcessWithChildren(g => g.layer = 9);
            entity.gameObject.SetActiveRecursively(true);
            entity.transform.localScale = prefab.transform.localScale*bonusObjectScale;

            // x is scaled by the manager's y/x ratio to cancel a stretched parent. For example,
            // manager scale (2, 1, 1), prefab scale 1 and bonusObjectScale 0.1 give k = 0.5 and
            // local scale (0.05, 0.1, 0.1), which is a world scale of 0.1 on both x and y.
            var scale = menuBackgroundManager.transform.localScale;
            var k = scale.y/scale.x;
            var bonusScale = Vector3.Scale(prefab.transform.localScale, new Vector3(bonusObjectScale*k, bonusObjectScale, bonusObjectScale));
            entity.transform.localScale = bonusScale;

            menuBackgroundManager.AddBonusObject(new EntityData()
            {
                entity = entity,
                _EntityData = this,
                prefabEntity = bonusObject.GetComponent<Entity>(),
                speed = 0.1f,
                acceleration = 2f,
            });
        }
    }

    public void OnEndMove()
    {
    }

    /// <summary>
    /// A UIButtonMessage sends OnEntityClicked to the manager's GameObject on click. entityData is
    /// passed by ref so the flags for what was added or resized stay with the caller.
    /// </summary>
    protected internal void _createButtonComponents(ref EntityData entityData, float colliderScale = 1)
    {
        var go = entityData.entity.gameObject;

        var messageButton = go.AddComponent<UIButtonMessage>();
        messageButton.target = menuBackgroundManager.gameObject;
        messageButton.trigger = UIButtonMessage.Trigger.OnClick;
        messageButton.functionName = "OnEntityClicked";

        // With no collider, a BoxCollider is sized from the prefab bounds, whose full size is
        // twice the extents. An existing SphereCollider gets radius colliderScale after its old
        // radius is saved. Any other collider type is left unchanged.
        var oldCollider = go.GetComponent<Collider>();
        if (!oldCollider)
        {
            entityData.addedCollider = true;
            var collider = go.AddComponent<BoxCollider>();
            collider.size = entityData.prefabEntity.Bounds.extents*2;
            collider.center = entityData.prefabEntity.Bounds.center;
        }
        else
        {
            var collider = oldCollider as SphereCollider;

            if (collider)
            {
                entityData.colliderSize = collider.radius;
                collider.radius = colliderScale;
                entityData.colliderSizeChanged = true;
            }
        }

        var rigidbody = go.GetComponent<Rigidbody>();
        if (!rigidbody)
        {
            entityData.addedRigidBody = true;
            go.AddComponent<Rigidbody>();
        }
    }

    /// <summary>
    /// The effect is placed under the manager at pos, shifted 0.001 along negative z, with its
    /// emitters started. It is handed over with its source pool, a stop-emit time of 4 and a
    /// deactivate time of 5.
    /// </summary>
    protected internal void _createClickEffect(ResourcePool<GameObjectContainer> clickEffectPool, ref Vector3 pos)
    {
        var cliclEffectObject = clickEffectPool.Get();
        cliclEffectObject.GameObject.transform.parent = menuBackgroundManager.transform;
        cliclEffectObject.GameObject.transform.position = pos;
        cliclEffectObject.GameObject.transform.Translate(0, 0, -0.001f);
        cliclEffectObject.GameObject.SetActiveRecursively(true);
        Util.SetEmitForEmmiters(cliclEffectObject.Emitters, true, true);

        var clickEffectContainer = new EffectData
        {
            GameObjectContainer = cliclEffectObject,
            ResourcePool = clickEffectPool,
            StopEmitTime = 4.0f,
            DeactivateTime = 5.0f
        };

        menuBackgroundManager.AddActiveEffect(clickEffectContainer);
    }
}
