/*
 * Ground obstacle that sinks its parent object when hit instead of reacting in place. Crush starts
 * a timer, and Update lowers the parent by 5 units per second for 3 seconds, 15 units in total.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/GameObjects/Obstacle/Whale")]
public sealed class WhaleObstacle : GroundObstacle
{
	private const float _velocity = 5f;

	private const float _crushTime = 3f;

	private bool _isCrush;

	private float _crushDeltaTime;

	/// <summary>
	/// Does not call base.Crush, so BaseObstacle's collision flag and sound are not applied here.
	/// </summary>
	public override void Crush()
	{
		this._crushDeltaTime = 0f;
		this._isCrush = true;
	}

	public override void Activate()
	{
		base.Activate();
		this._isCrush = false;
	}

	private void Start()
	{
		this._isCrush = false;
	}

	private void Update()
	{
		if (this._isCrush)
		{
			this._crushDeltaTime += Time.deltaTime;
			if (this._crushDeltaTime < 3f)
			{
				base.transform.parent.position = new Vector3(base.transform.parent.position.x, base.transform.parent.position.y - Time.deltaTime * 5f, base.transform.parent.position.z);
			}
			else
			{
				this._isCrush = false;
			}
		}
	}
}
