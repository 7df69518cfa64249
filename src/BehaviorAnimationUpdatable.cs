/*
 * Caches the object's Transform on each enable, giving subclasses a stored _transform to animate.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Base class
/// </summary>
public class BehaviorAnimationUpdatable : MonoBehaviour
{
    protected Transform _transform;

    protected virtual void OnEnable()
    {
        _transform = transform;
    }
}
