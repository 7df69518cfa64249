/*
 * Bobs the object along local Y on a sine wave around its local position. That position is
 * captured at Awake and again on each Play, and is put back on disable and on Restart.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/MoveYAnimation")]
public sealed class MoveYAnimation : TimedAnimation
{
	public float magnitude;
	public float delta = 5f;
	private float deltaFrac;

	private Vector3 _initialPosition = Vector3.zero;

	public override void Awake()
	{
		base.Awake();

		_initialPosition = transform.localPosition;
	}

	public override void Play()
	{
		// deltaFrac is set only here, so before the first Play the x-based phase term is zero.
		// With delta 5 it is 0.2.
		deltaFrac = 1f / delta;
		_initialPosition = transform.localPosition;

		base.Play();
	}

	public override void UpdateAnimation()
	{
		_elapsed += Time.deltaTime;

		// The phase depends on the starting x, so objects spread along x move out of step. For
		// example, x 10 with deltaFrac 0.2 adds 2 rad, and time acts as angular speed.
		_transform.localPosition = new Vector3(_initialPosition.x,
		                                       _initialPosition.y + Mathf.Sin(_elapsed * time + _initialPosition.x * deltaFrac) * magnitude,
		                                       _initialPosition.z);
	}

	protected override void OnDisable()
	{
		_transform.localPosition = _initialPosition;

		base.OnDisable();
	}

	[ContextMenu ("Restart")]
	public override void Restart()
	{
		_transform.localPosition = _initialPosition;

		base.Restart();
	}
}
