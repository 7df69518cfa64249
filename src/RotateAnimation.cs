/*
 * Spins the object about its local Z axis by a fixed step per update. Before each Play and on
 * disable, it restores the local rotation captured at Awake.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/RotateAnimation")]
public sealed class RotateAnimation : BehaviorAnimation
{
	private Quaternion _rotation;
	public float radialSpeed = 0.01f;
	public bool randomStartTime = false;

	public override void Awake()
	{
		base.Awake();

		_rotation = _transform.localRotation;
	}
	
	public override void Play()
	{
		_transform.localRotation = _rotation;

		base.Play();

		if (randomStartTime)
		{
			// With randomStartTime set, each Play starts from a random extra angle.
			_transform.RotateAroundLocal(Vector3.forward, UnityEngine.Random.Range(0f, 360f));
		}
	}

	public override void UpdateAnimation()
	{
		// The step is not scaled by frame time, so the spin rate follows how often this runs.
		_transform.RotateAroundLocal(Vector3.forward, radialSpeed);

	}

	protected override void OnDisable()
	{
		base.OnDisable();

		_transform.localRotation = _rotation;
	}
	
	public override void Reset()
	{

	}
}
