/*
 * Wobbles scale around the Awake scale by adding one sine offset to all three axes.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/ScaleXYZAnimation")]
public sealed class ScaleXYZAnimation : ScaleAnimation
{

	public float magnitude;
	
	private float delta;

	protected override void OnEnable()
	{
		base.OnEnable();

		if (randomStartTime)
		{
			// Without randomStartTime, delta keeps its last value, which is zero until it is first
			// randomised.
			delta = Random.Range(0, Mathf.PI * 2f);
		}
	}

	public override void UpdateAnimation()
	{
		float scaleOffset = Mathf.Sin(Time.time *  time + delta) * magnitude;
		
		// With magnitude 0.1 at a sine peak, 0.1 is added to each axis.
		_transform.localScale = new Vector3(_localscale.x + scaleOffset, _localscale.y + scaleOffset, _localscale.z + scaleOffset);
	}
}
