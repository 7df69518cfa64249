/*
 * Rocks the object about local Z on a sine of game time, with a fresh random phase each enable.
 * Disabling restores the rotation captured at Awake.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/RotationZAnimation")]
public sealed class RotationZAnimation : TimedAnimation
{
	public float magnitude;
	private float _delta;
	private Quaternion _rotation;

	public override void Awake()
	{
		base.Awake();

		_rotation = _transform.localRotation;
	}

	protected override void OnEnable()
	{
		_delta = Random.Range(0, Mathf.PI * 2f);
	}

	public override void UpdateAnimation()
	{
		// Euler takes degrees, so magnitude 10 swings ±10°. Here time is angular speed in rad/s,
		// not a duration.
		transform.localRotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time * time + _delta) * magnitude);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		_transform.localRotation = _rotation;
	}
}
