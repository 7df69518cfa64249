/*
 * Holds one resource pool per prefab: entity pools built by GetEntityPool and container pools
 * built by Get. Each pool is created on the first request for its prefab and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IGameObjectContainer
{
	GameObject GameObject { get; set; }
}

public sealed class GameObjectContainer : IGameObjectContainer
{
	public ParticleEmitter[] Emitters;
	
	public GameObject GameObject { get; set; }
}

public static class StaticPrefabPoolResource
{
	internal static readonly Dictionary<GameObject, Stone.ResourcePool<Entity>> entityPools = new Dictionary<GameObject, Stone.ResourcePool<Entity>>();
	internal static readonly Dictionary<GameObject, object> gameObjectPools = new Dictionary<GameObject, object>();
	
	/// <summary>
	/// The factory instantiates the prefab, ensures it has a T component, and initializes that
	/// component with the prefab, the captured pool variable and entityPrefab.
	/// </summary>
	internal static Stone.ResourcePool<Entity> GetEntityPool<T>(this GameObject prefab, T entityPrefab = null) where T : Entity
	{
		Stone.ResourcePool<Entity> pool;
		if (!entityPools.TryGetValue(prefab, out pool))
		{	   
			pool = new Stone.ResourcePool<Entity>(
				() =>
				{  
					var gameObject = (GameObject)Object.Instantiate(prefab);
					var entity = Stone.Util.GetOrAddComponent<T>(gameObject);
					entity.Initialize(prefab, pool, entityPrefab);
					return entity;
				}, 32, 0);	  
			entityPools[prefab] = pool;
		}
		return pool;
	}
	
	/// <summary>
	/// Pools are stored as object because T varies. createInstance is used only on the first call
	/// for a prefab, and a later call with a different T gets null from the as cast.
	/// </summary>
	internal static Stone.ResourcePool<T> Get<T>(GameObject prefab, System.Func<T> createInstance) where T : class, IGameObjectContainer
	{
		object pool;
		if (!gameObjectPools.TryGetValue(prefab, out pool))
		{
			var p = new Stone.ResourcePool<T>(createInstance, 2, 0);
			gameObjectPools[prefab] = p;
			pool = p;
		}
		return pool as Stone.ResourcePool<T>;
	}
	
	/// <summary>
	/// Only entity pools are dropped; container pools remain.
	/// </summary>
	internal static void Clear()
	{
		entityPools.Clear();
	}
	
	internal static void ClearAndDestroy()
	{
		// Destroys the game object of each entity the pool enumerates and empties the pool, but
		// keeps the dictionary entries.
		foreach (var kp in entityPools)
		{
			kp.Value.ForEach((e) => Stone.Util.DestroyGameObject(e.gameObject));
			kp.Value.Clear();
		}
	}
}
