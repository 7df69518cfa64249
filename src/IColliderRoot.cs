using UnityEngine;

/// <summary>
/// Receives the triggers of its child colliders through ColliderChild.
/// </summary>
public interface IColliderRoot
{
	void OnTriggerEnter(Collider other);
}
