/*
 * Every frame, writes speed times game time into the named float property of the assigned
 * material.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/FloatTimeMaterialAnimation")]
public sealed class FloatTimeMaterialAnimation : MonoBehaviour
{
	public System.String propertyName;
	public Material material;

	public float speed;
	public bool normalize;

	public void Update()
	{
		float value = speed * Time.time;

		if (normalize)
		{
			// C# % keeps the sign. Speed 0.5 at 5 s gives 2.5, which wraps to 0.5, while a
			// negative value such as -1.3 wraps to -0.3.
			value = value % 1.0f;
		}

		material.SetFloat(propertyName, value);
	}
}
