/*
 * Swings all three scale axes by the same sine offset around the scale captured on enable, and
 * restores that scale when disabled.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("AroundTheWorld/Animations/Updatable/ScaleXYZAnimationUpdatable")]
public sealed class ScaleXYZAnimationUpdatable : BehaviorAnimationUpdatable
{
    public float time;
    Vector3 _localscale;
    public float magnitude;
    private float delta;


    protected override void OnEnable()
    {
        base.OnEnable();
        _localscale = transform.localScale;
    }

    public void Update()
    {
        // Time.time keeps objects with equal settings pulsing in step; an axis goes negative if
        // magnitude exceeds its base scale.
        var d = Math.Sin(Time.time*time + delta)*magnitude;

        _transform.localScale = new Vector3(_localscale.x + (float) d, _localscale.y + (float) d, _localscale.z + (float) d);
    }

    private void OnDisable()
    {
        _transform.localScale = _localscale;
    }
}
