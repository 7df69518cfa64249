/*
 * Extension helpers for a Unity game: a shared AudioSource for one-shot sounds, reflection and
 * swap shortcuts, cloning and destroying objects or child hierarchies, mesh reuse, particle
 * emitter toggles, editor-only range checks and camera frustum and box math. The audio source is
 * created lazily on the first object that plays a clip and is reused afterwards.
 */
namespace Stone {

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Every PlayClipOnce call shares this source. It lives on whichever object played a clip
	/// first, and if that object is destroyed, Unity's null check makes the next call create a new
	/// one.
	/// </summary>
	static AudioSource audioSourcePlayOnce = null;

	internal static void InitAudioSource( this AudioSource audioSource, bool isLoop, float volume  )
	{
		audioSource.playOnAwake = false;
		audioSource.tag = "Sound";
		audioSource.loop = isLoop;
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.volume = volume;
	}
	
	// Play from one shot
	public static void PlayClipOnce(this GameObject gameObject, AudioClip clip, float volume = 1.0f )
	{	
		if(clip)
		{
			// Only the first call sets its base volume; later calls still scale each clip through
			// PlayOneShot's volume argument.
			if (!audioSourcePlayOnce)
			{
				audioSourcePlayOnce = gameObject.AddComponent<AudioSource>();
				Util.InitAudioSource(audioSourcePlayOnce, false, volume );
			}
		
			if (!GameManager.isMuteSound)
			{
				if (!audioSourcePlayOnce.enabled)
					audioSourcePlayOnce.enabled = true;
				
				audioSourcePlayOnce.PlayOneShot(clip, volume);
			}
		}
	}

	public static object GetField(this System.Object obj, string name)
	{
		// An unknown name makes GetField return null, so GetValue then throws.
		return obj.GetType().GetField(name).GetValue(obj);
	}

	public static void Swap<T>(ref T objectA, ref T objectB)
	{
		var tmp = objectB;
		objectB = objectA;
		objectA = tmp;
	}

	public static void Swap(this Array array, int indexA, int indexB)
	{
		var tmp = array.GetValue(indexA);
		array.SetValue(array.GetValue(indexB), indexA);
		array.SetValue(tmp, indexB);
	}

	public static T[] InstanciateArray<T>(this T[] array) where T:UnityEngine.Object
	{
		// Each element is cloned in order, so index i of the result is a copy of index i of the
		// input.
		var newArray = new T[array.Length];
		for (var i = 0; i < newArray.Length; i++)
		{
			newArray[i] = (T)UnityEngine.Object.Instantiate(array[i]);
		}
		return newArray;
	}
		
	public static T Instantiate<T>(this T obj) where T:UnityEngine.Object
	{
		return (T)UnityEngine.Object.Instantiate(obj);
	}

	public static T GetOrAddComponent<T>( this GameObject gameObject ) where T : Component
	{
		T result = gameObject.GetComponent<T>();
		if( result == null ) {
			result = gameObject.AddComponent<T>();
		}
		return result;
	}

	public static void DestroyAllChildren( this GameObject gameObject ) {
		// Children are gathered first and destroyed after the loop; Unity's Destroy takes effect
		// later, so they still appear under the transform this frame.
		var destroyFunc = new Action<UnityEngine.Object>(UnityEngine.Object.Destroy);
		var children = new List<GameObject>();
		foreach( Transform child in gameObject.transform ) {
			children.Add( child.gameObject );
		}
		children.ForEach( child => destroyFunc(child) );
	}


	public static void DestroyAllChildren( this Component monoBehaviour ) {
		var destroyFunc = new Action<UnityEngine.Object>(UnityEngine.Object.Destroy);
		var children = new List<GameObject>();
		foreach( Transform child in monoBehaviour.transform ) {
			children.Add( child.gameObject );
		}
		children.ForEach( child => destroyFunc(child) );
	}

	public static void DestroyAllObjects( Func<GameObject, bool> predicate ) {
		var destroyFunc = new Action<UnityEngine.Object>(UnityEngine.Object.Destroy);
		var gameobjects = new List<GameObject>();
		// FindObjectsOfType returns only active loaded objects, so inactive ones never reach the
		// predicate.
		var all = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		var enumerator = all.GetEnumerator (); 
		while (enumerator.MoveNext()) {
			var go = (GameObject) enumerator.Current;
			if (predicate(go)) {
				gameobjects.Add(go);
			}
		}
		gameobjects.ForEach (go => destroyFunc(go));
	}


	public static void SetActiveRecursivelySafe(this GameObject gameObject, bool active)
	{
		if (gameObject) {
			gameObject.SetActiveRecursively(active);
		}
	}

	/// <summary>
	/// The predicate receives each direct child's Transform; grandchildren are not visited.
	/// </summary>
	public static void DestroyAllChildren( this MonoBehaviour monoBehaviour, Func<Transform, bool> predicate ) {
		var destroyFunc = new Action<UnityEngine.Object>(UnityEngine.Object.Destroy);
		var children = new List<GameObject>();
		foreach( Transform child in monoBehaviour.transform ) {
			if (predicate(child)) {
				children.Add( child.gameObject );
			}
		}
		children.ForEach( child => destroyFunc(child) );
	}	

	public static void ClearAndDestroy<T>( this T[] list ) where T:UnityEngine.Object
	{
		foreach (var item in list)
		{
			// DestroyGameObject destroys the item itself, so for a component only that component
			// is removed, not its GameObject.
			item.DestroyGameObject();
		}
		// Entries become null, but the array keeps its length.
		Array.Clear( list, 0, list.Length );
	}

	public static void ClearAndDestroy<T>( this List<T> list ) where T:UnityEngine.Object
	{
		foreach (var item in list)
		{
			item.DestroyGameObject();
		}
		list.Clear( );
	}

	public static void ClearAndDestroyGameObjects<T>( this List<T> list ) where T:MonoBehaviour
	{
		foreach (var item in list) {
			// Unlike ClearAndDestroy, this removes the whole GameObject that owns each behaviour.
			item.gameObject.DestroyGameObject();
		}
		list.Clear();
	}

	public static bool IsDestroyed( this UnityEngine.Object exists ) {
		// Unity's overloaded equality treats destroyed objects as null, so this is true for them
		// and for null references.
		return exists == null;
	}	

	public static GameObject Parent( this Component child ) {
		// A root object has a null parent, so this throws for it.
		return child.transform.parent.gameObject;
	}

	public static T GetParentComponent<T>(this Component child) where T:Component
	{
		return child.transform.parent.gameObject.GetComponent<T>();
	}

	public static IEnumerable<GameObject> FindChildren( this GameObject gameObject, Func<GameObject, bool> predicate ) {
		foreach( Transform child in gameObject.transform ) {
			var go = child.gameObject;
			if( predicate( go ) ) {
				yield return go;
			}
		}
	}

	public static void ProcessWithChildren( this GameObject gameObject, Action<GameObject> callback ) {
		// Pre-order walk: for root R with child A whose child is B, the callback sees R, A, B.
		callback( gameObject );
		foreach( Transform child in gameObject.transform ) {
			var go = child.gameObject;
			callback( go );
			go.ProcessChildren( callback );
		}
	}
	
	public static void ProcessChildren( this GameObject gameObject, Action<GameObject> callback ) {
		foreach( Transform child in gameObject.transform ) {
			var go = child.gameObject;
			callback( go );
			go.ProcessChildren( callback );
		}
	}

	public static Mesh GetOrCreateMesh(this GameObject gameObject) {
		// Requires a MeshFilter on the object; without one this throws.
		return gameObject.GetComponent<MeshFilter>().GetOrCreateMesh();
	}

	public static Mesh GetOrCreateMesh( this MeshFilter meshFilter ) {
		// Either path returns an emptied mesh, so callers must rebuild all vertex data afterwards.
		var mesh = meshFilter.sharedMesh;
		if (mesh==null) {
			mesh = Game.GetMesh();   
			mesh.Clear();
			meshFilter.mesh = mesh;
		}
		else 
		{
			mesh.Clear();
		}
		return mesh;
	}
	
	public static void SetEmitForEmmiters( this ParticleEmitter[] emitters, bool value, bool clear = false ) {
		foreach( var emitter in emitters ) {
			// Destroyed or missing emitters are skipped, and particles are cleared before emit is
			// switched.
			if( emitter ) {
				if (clear) {
					emitter.ClearParticles();
				}
				emitter.emit = value;
			}
		}
	}

	public static void SetEmitForEmmiters( this GameObject gameObject, bool value, bool clear = false ) {
		// Finds emitters on the object itself and its active descendants.
		var emitters = gameObject.GetComponentsInChildren<ParticleEmitter>();
		foreach( var emitter in emitters ) {
			if( emitter ) {
				if (clear) {
					emitter.ClearParticles();
				}
				emitter.emit = value;
			}
		}
	}

	public static void CallEmitForEmmiters( this ParticleEmitter[] emitters ) {
		foreach( var emitter in emitters ) {
			emitter.Emit();
		}
	}

	
	public static void DestroyGameObject( this UnityEngine.Object gameObject ) {
		UnityEngine.Object.Destroy( gameObject );
	}	

	/// <summary>
	/// Conditional removes these calls, argument evaluation included, from builds without
	/// UNITY_EDITOR.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void CheckRange( float min, float max, string message, UnityEngine.Object context = null ) {
		if( min > max ) {
			Debug.LogError( "Error in min:" + min + "max:" + max + " - " + message, context );
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void CheckRange( float value, float min, float max, string message, UnityEngine.Object context = null ) {
		// Bounds are inclusive, so a value equal to min or max passes.
		if( value < min || value > max ) {
			Debug.LogError( value + "is out of range (" + min + " - " + max + ") - " + message, context );
		}
	}

	/// <summary>
	/// This only grows the bounds passed in, so the result always contains the starting bounds;
	/// hidden or disabled renderers are skipped.
	/// </summary>
	public static void CalculateRenderBounds( this Renderer[] renderers, ref Bounds bounds ) {
		int i;
		for( i=0; i<renderers.Length; i++ ) {
			var renderer = renderers[i];
			if( renderer.isVisible && renderer.enabled ) {
				bounds.Encapsulate( renderer.bounds );
			}
		}
	}

	public static float ViewportPointToWorld( float viewportX, float viewportY, float posZ )
	{
		var camera = UnityEngine.Camera.mainCamera;
		var position = camera.transform.position;
		// Takes the viewport depth of a world point at the camera's x and y with depth posZ, maps
		// the viewport point back to world space at that depth, and returns only x.
		return camera.ViewportToWorldPoint(new Vector3(viewportX, viewportY, camera.WorldToViewportPoint(new Vector3(position.x, position.y, posZ)).z)).x;
	}
	
	public static float CalculateZDistance(float frustrumWidth)
	{
		// This inverts CalculateFrustrumWidth. With a 90 degree field of view and a 2:1 screen,
		// width 20 gives 20 * 1/2 * 0.5 / 1 = 5.
		return frustrumWidth * Screen.height / Screen.width * 0.5f / Mathf.Tan(UnityEngine.Camera.mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
	}
		
	public static float CalculateFrustrumWidth(float zDepth)
	{
		// Width is the depth times the tangent term times the aspect ratio. Depth 5, a 90 degree
		// field of view and a 2:1 screen give 2 * 5 * 1 * 2 = 20.
		return 2.0f * zDepth * Mathf.Tan(UnityEngine.Camera.mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * ((float)Screen.width / (float)Screen.height);
	}
	
	


	/// <summary>
	/// Tests box overlap on x and y only; z is ignored. Touching edges count as overlap: A on x
	/// 0..1 and B on x 1..2 pass, because neither 0 &gt; 2 nor 1 &lt; 1 holds.
	/// </summary>
	public static bool Test(ref Vector3 aabbMinA,
		                    ref Vector3 aabbMaxA,
	                        ref Vector3 aabbMinB,
	                        ref Vector3 aabbMaxB) {
		if (aabbMinA.x > aabbMaxB.x || aabbMaxA.x < aabbMinB.x)
			return false;
			
		if (aabbMinA.y > aabbMaxB.y || aabbMaxA.y < aabbMinB.y)
			return false;

		return true;
	}





} // Util

} // Stone
