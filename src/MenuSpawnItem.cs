/*
 * Base for items spawned into the menu background, each with a relative chance and timing values.
 * Subclasses provide the prefab, the instances and a Spawn that returns an EntityData. EntityData
 * ties a spawned instance to its prefab, its motion values and flags for components and collider
 * sizes changed on it. EffectData pairs an active effect with its pool and timers.
 */
using System;
using Stone;
using UnityEngine;

public abstract class MenuSpawnItem : Activatable, IChanced, ISpawnData
{
    [Serializable]
    public sealed class clickEffect
    {
        public GameObject prefab;
        public GameObject effect;
    }

    /// <summary>
    /// Parent and registry for spawned objects and effects in the derived helpers. It is not
    /// assigned in this class.
    /// </summary>
    internal MenuBackgroundManager menuBackgroundManager;

    public int chance;
    public float timeGap = 3;
    public float timeDelta = 3;

    public int Chance
    {
        get { return chance; }
    }

    public abstract GameObject Entity { get; }

    public abstract void GetInstance(out Entity entity, out GameObject prefab, out Entity entityPrefab);

    internal abstract EntityData Spawn();
	
    /// <summary>
    /// Clicks are ignored by default, and subclasses that handle clicks override this.
    /// </summary>
    internal virtual void OnEntityClicked(GameObject gameObject)
    {
        
    }

    internal struct EffectData
    {
        public GameObjectContainer GameObjectContainer;
        public ResourcePool<GameObjectContainer> ResourcePool;
        public float StopEmitTime;
        public float DeactivateTime;
    }

    internal struct BonusData
    {
        public Entity entity;
    }

    public struct EntityData
    {
        public Entity entity;
        public Entity prefabEntity;
        public float speed;
        public float acceleration;

        /// <summary>
        /// Refers back to the item that produced the entity.
        /// </summary>
        internal MenuSpawnItem _EntityData;
        internal bool addedCollider;
        internal bool addedRigidBody;
        
        internal bool isPhysical;
        internal bool crashed;
        internal bool isClicked;
        internal bool soundPlayed;

        internal bool colliderSizeChanged;
        internal float colliderSize;
    }
}
