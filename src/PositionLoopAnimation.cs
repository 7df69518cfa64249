/*
 * Moves the object back and forth in world space between two offsets from its position at enable
 * (or at Reset). Each leg takes time seconds and uses linear interpolation, and the endpoints are
 * swapped when a leg ends.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/PositionLoopAnimation")]
public sealed class PositionLoopAnimation : TimedAnimation
{
	public Vector3 positionA;
	public Vector3 positionB;

	private Vector3 _worldPositionA;
	private Vector3 _worldPositionB;

	protected override void OnEnable()
	{
		base.OnEnable();

		_worldPositionA = transform.position + positionA;
		_worldPositionB = transform.position + positionB;
	}

	public override void UpdateAnimation()
	{
		// This uses _elapsed from before this frame's increment. With time 2 and _elapsed 1.5, the
		// object sits 75% of the way from A to B.
		transform.position = Vector3.Lerp(_worldPositionA, _worldPositionB, _elapsed / time);

		_elapsed += Time.deltaTime;

		if (_elapsed >= time)
		{
			// The overshoot carries into the next leg instead of being dropped, so 2.1 becomes
			// 0.1.
			_elapsed -= time;

			Stone.Util.Swap(ref _worldPositionA, ref _worldPositionB);
		}
	}

	public override void Reset()
	{
		base.Reset();

		_worldPositionA = transform.position + positionA;
		_worldPositionB = transform.position + positionB;
	}
}
