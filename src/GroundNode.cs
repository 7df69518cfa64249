/*
 * Caches the transform in Awake, hiding the inherited property, and clears it on destroy.
 */
using UnityEngine;

public abstract class GroundNode : MonoBehaviour
{
	internal Transform transform;

	internal virtual void Awake()
	{
		transform = gameObject.transform;
	}

	internal virtual void OnDestroy()
	{
		transform = null;
	}
}
