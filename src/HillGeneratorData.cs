/*
 * Holds saved hill key points; Length is the last point's x.
 */
using UnityEngine;

public sealed class HillGeneratorData : GroundGeneratorData
{
	public Vector3[] keyVerts;

	public override float Length
	{
		get
		{
			return keyVerts.Length > 0 ? keyVerts[keyVerts.Length - 1].x : 0f;
		}
	}
}
