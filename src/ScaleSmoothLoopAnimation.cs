/*
 * Pulses uniform scale between scaleMin and scaleMax. Each eased leg lasts time seconds, and the
 * ends are swapped when it ends.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/ScaleSmoothLoopAnimation")]
public sealed class ScaleSmoothLoopAnimation : ScaleAnimation
{
	public float scaleMin;
	public float scaleMax;

	private float scaleA;
	private float scaleB;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Each enable starts the first leg going from scaleMin toward scaleMax.
		scaleA = scaleMin;
		scaleB = scaleMax;
	}

	public override void UpdateAnimation()
	{
		// SmoothStep eases in and out. Halfway through a leg from 1 to 2, it gives 1.5.
		float scaleInterpolation = Mathf.SmoothStep(scaleA, scaleB, _elapsed / time);

		transform.localScale = new Vector3(scaleInterpolation, scaleInterpolation, scaleInterpolation);

		_elapsed += Time.deltaTime;

		if (_elapsed >= time)
		{
			_elapsed -= time;

			Stone.Util.Swap(ref scaleA, ref scaleB);
		}
	}
}
