/*
 * Bobs the object up and down in local space around the position captured in Awake, using a sine
 * of accumulated time. randomStartTime starts each object at a different phase. OnDisable and
 * Restart put the object back at the captured position.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("AroundTheWorld/Animations/Updatable/MoveYAnimationUpdatable")]
public sealed class MoveYAnimationUpdatable : BehaviorAnimationUpdatable
{
    public float magnitude; // длина колебаний
    public float time;      // время колебания
    public bool randomStartTime;

    private float deltaFrac;

    private float _elapsed;

    private Vector3 _initialPosition = Vector3.zero;

    public void Awake()
    {
        _initialPosition = transform.localPosition;

        if (randomStartTime)
        {
            _elapsed = UnityEngine.Random.Range(0f, time);
        }
    }

    public void Update()
    {
        _elapsed += Time.deltaTime;

        // time multiplies elapsed seconds, so it works as a frequency in radians per second: time
        // 2 repeats about every 3.14 s, and y stays within ±magnitude.
        _transform.localPosition = new Vector3(_initialPosition.x,
            _initialPosition.y + Mathf.Sin(_elapsed * time + _initialPosition.x * deltaFrac) * magnitude,
            _initialPosition.z);
    }

    private void OnDisable()
    {
        _transform.localPosition = _initialPosition;
    }

    [ContextMenu("Restart")]
    public void Restart()
    {
        _transform.localPosition = _initialPosition;
    }
}
