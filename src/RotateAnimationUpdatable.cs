/*
 * Spins the object about its local z axis every frame, optionally from a random starting angle,
 * and restores the rotation captured on enable when it is disabled.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("AroundTheWorld/Animations/Updatable/RotateAnimationUpdatable")]
public sealed class RotateAnimationUpdatable : BehaviorAnimationUpdatable
{
    public float radialSpeed = 0.01f;
    public bool randomStartTime;

    private Quaternion _rotation;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Captured before the random offset, so OnDisable restores the rotation as it was before
        // randomising.
        _rotation = _transform.localRotation;

        if (randomStartTime)
        {
            _transform.RotateAroundLocal(Vector3.forward, UnityEngine.Random.Range(0f, 360f));
        }
    }

    public void Update()
    {
        // The step is per frame and not scaled by deltaTime, so spin speed follows the frame rate.
        _transform.RotateAroundLocal(Vector3.forward, radialSpeed);
    }

    internal void OnDisable()
    {
        _transform.localRotation = _rotation;
    }
}
