/*
 * Base asset for extra geometry built on a ground from a start point, returning whether anything
 * was built.
 */
using UnityEngine;

public abstract class GeometryGenerator : ScriptableObject
{
	[Stone.Info("???????")]
	public Vector3 position;
	[System.NonSerialized]
	public bool IsDisabled;
	
	public abstract bool GenerateGeometry(Ground ground, Vector3 startPoint, ref Vector3 min, ref Vector3 max);
}
