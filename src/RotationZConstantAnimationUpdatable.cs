/*
 * Turns the object about z at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/Updatable/RotationZConstantAnimationUpdatable")]
public sealed class RotationZConstantAnimationUpdatable : BehaviorAnimationUpdatable
{

    public float speed;

    public void Update()
    {
        transform.Rotate(0, 0, speed*Time.deltaTime);
    }
}
