/*
 * Swings the local Z rotation between angle1 and angle2 degrees. Each leg takes time seconds using
 * Slerp, and the ends are swapped when a leg finishes. Disabling restores the rotation captured at
 * Awake.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/RotateSmoothLoopAnimation")]
public sealed class RotateSmoothLoopAnimation : TimedAnimation
{
	public float angle1;
	public float angle2;

	private Quaternion angleA;
	private Quaternion angleB;

	private Quaternion _rotation;

	public override void Awake()
	{
		base.Awake();

		_rotation = _transform.localRotation;
	}

	public override void Play()
	{
		base.Play();

		if (randomStartTime)
		{
			_transform.RotateAroundLocal(Vector3.forward, UnityEngine.Random.Range(0f, 360f));
		}

		// The angles are rebuilt on each Play, which picks up inspector edits and undoes any
		// earlier swap.
		angleA = Quaternion.AngleAxis(angle1, Vector3.forward);
		angleB = Quaternion.AngleAxis(angle2, Vector3.forward);
	}

	public override void Reset()
	{
		base.Reset();

		// After a Reset, _elapsed is zero and the first leg again runs from angle1 toward angle2.
		angleA = Quaternion.AngleAxis(angle1, Vector3.forward);
		angleB = Quaternion.AngleAxis(angle2, Vector3.forward);
	}

	public override void UpdateAnimation()
	{
		// Quaternion.Slerp clamps t to 0..1, so a fraction above 1 holds angleB.
		Quaternion angleInterpolation = Quaternion.Slerp(angleA, angleB, _elapsed / time);

		transform.localRotation = angleInterpolation;

		_elapsed += Time.deltaTime;

		if (_elapsed >= time)
		{
			// Keeping the overshoot keeps legs evenly timed when a frame runs past the end.
			_elapsed -= time;

			Stone.Util.Swap(ref angleA, ref angleB);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		_transform.localRotation = _rotation;
	}
}
