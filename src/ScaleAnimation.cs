/*
 * Base for scale animations: it stores the local scale from Awake and puts it back when the
 * component is disabled.
 */
using UnityEngine;

public abstract class ScaleAnimation : TimedAnimation
{
	protected Vector3 _localscale;

	public override void Awake()
	{
		base.Awake();

		_localscale = transform.localScale;
	}

	protected override void OnDisable()
	{
		_transform.localScale = _localscale;

		base.OnDisable();
	}
}
