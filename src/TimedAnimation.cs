using UnityEngine;

public abstract class TimedAnimation : BehaviorAnimation
{
	public float time = 0.3f;
	protected float _elapsed;
	public bool randomStartTime = false;

	public float ElapsedTime
	{
		get{
			return _elapsed;
		}
		set{
			_elapsed = value;
		}
	}
	
	public override void Play()
	{
		base.Play();
		if (randomStartTime)
		{
			// Starts at a random point within one cycle so copies don't move in lockstep; Reset
			// and Restart zero it.
			_elapsed = Random.Range(0, time);
		}
	}
	
	/// <summary>
	/// Resets as if the object had just been loaded
	/// </summary>
	public override void Reset()
	{
		_elapsed = 0;
	}
	
	/// <summary>
	/// Resets the animation to its start
	/// </summary>
	[ContextMenu ("Restart")]
	public override void Restart()
	{
		_elapsed = 0;
	}
}
