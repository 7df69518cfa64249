/*
 * Drives a float material property from game time the same way, but Awake replaces any inspector
 * material with this object's renderer material.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/FloatTimeMaterialAnimation")]
public sealed class MoveMaterialAnimation : MonoBehaviour
{
	public Material material;
	public System.String propertyName;
	public float speed;
	public bool normalize;

	public void Awake()
	{
		// This overwrites the field unconditionally, so an assigned material is ignored.
		material = gameObject.renderer.material;
	}

	public void Update()
	{
		float value = speed * Time.time;

		if (normalize)
		{
			value = value % 1.0f;
		}

		material.SetFloat(propertyName, value);
	}
}
