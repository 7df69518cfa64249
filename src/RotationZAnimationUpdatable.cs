/*
 * Sways the local z rotation within ±magnitude degrees, with a random phase picked on each enable.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/Updatable/RotationZAnimationUpdatable")]
public sealed class RotationZAnimationUpdatable : BehaviorAnimationUpdatable
{
    public float time;      // время колебания
    public float magnitude; // длина колебаний

    private float _delta;

    /// <summary>
    /// base.OnEnable is not called, so _transform stays unset and Update reads transform instead.
    /// </summary>
    protected override void OnEnable()
    {
        _delta = UnityEngine.Random.Range(0, (float) Math.PI*2f);
    }

    public void Update()
    {
        base.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sin(time*Time.time + _delta)*magnitude);
    }
}
