/*
 * Each closed type T gets its own static pool, filled by ScriptableObject.CreateInstance<T>.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public sealed class ScriptableObjectResource<T> where T : ScriptableObject
{   
	public static Stone.ResourcePool<T> Pool = new Stone.ResourcePool<T>(ScriptableObject.CreateInstance<T>, 32, 0);

}
