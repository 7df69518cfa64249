/*
 * Base for the generators that shape a ground. Subclasses fill StartPoint and EndPoint from key
 * data, report the surface, iterate points through a callback, and build meshes on renderable
 * objects taken from the game's cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GroundGenerator : Activatable
{
	/// <summary>
	/// Runtime-only state, not serialised, that CopyTo carries over to a clone.
	/// </summary>
	[System.NonSerialized]
	public Vector3 StartMin, StartMax;
	[System.NonSerialized]
	public Vector3 StartPoint, EndPoint;

	public abstract void GenerateGeometry(Ground ground);
	public abstract void ResetState();
	public abstract void GetGroundPositionAndNormalAt(float posX, ref Vector3 position, ref Vector3 normal);
	public abstract void IterateKeyPoints(float startPosX, StructIterator<Vector3> iterator);
	public abstract void IterateGroundPoints(float xMinPos, StructIterator<Vector3> iterator);
	public abstract void GenerateKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint);
	public abstract void GenerateMeshCollider(Ground ground);
	public abstract void RestoreKeyData(Ground ground, Vector3 startPoint, Vector3? endPoint);
	public abstract GroundGeneratorData GetGeneratedData(GroundGeneratorData groundGeneratorData);
	public abstract GroundGenerator Clone();
	public abstract void ReturnToCache();
	public abstract IEnumerator FrameLoad();

	public abstract void ProcessGenerators(System.Action<GeometryGenerator> callback);

	public int GroundPointsCount { get; protected set; }

	internal static GameObject GetLayerObject(Ground ground)
	{
		GameObject go = Game.GetRenderableObjectFromCache();
		go.transform.parent = ground.transform;
		return go;
	}

	internal static void ClearAll(Ground ground)
	{
		var transform = ground.transform;
		
		// The loop ends only if returning an object to the cache takes it out of this ground's
		// children.
		while (transform.childCount > 0)
		{
			Game.ReturnRenderableObjectToCache(transform.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Copies only these four base vectors; subclasses copy their own fields after calling it.
	/// </summary>
	public virtual void CopyTo(GroundGenerator groundGenerator)
	{
		groundGenerator.StartMin = StartMin;
		groundGenerator.StartMax = StartMax;
		groundGenerator.StartPoint = StartPoint;
		groundGenerator.EndPoint = EndPoint;
	}
}
