/*
 * Idle-animating creature that ends the game when the player touches it. Update waits a random
 * time up to timeForNewIdle and plays a random idle clip, and the EndAnim frame event restarts the
 * wait. OnEnable reruns Start, so each activation begins stopped with a fresh delay.
 */
using System;
using UnityEngine;

public class KillerBeast : MonoBehaviour
{
	public tk2dAnimatedSprite idleAnimation;

	public float timeForNewIdle = 0.1f;

	/// <summary>
	/// Replaced in Start by a random value from 0 to timeForNewIdle, e.g. at most 0.1 seconds with
	/// the default.
	/// </summary>
	float _timeForNewIdle = 1f;

	float _curTimeForNewIdle;

	private bool _isIdlePlay = false;

	bool _isGameOvered = false;

	private void SetNewTimeForIdle()
	{
		this._timeForNewIdle = UnityEngine.Random.Range(0f, this.timeForNewIdle);
	}

	private void Start()
	{
		this.idleAnimation.Stop();
		this.idleAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.AnimationEventDelegate);
		this._curTimeForNewIdle = 0f;
		this.SetNewTimeForIdle();
		this._isIdlePlay = false;
		this._isGameOvered = false;
	}

	private void Update()
	{
		if (!this._isIdlePlay)
		{
			this._curTimeForNewIdle += Time.deltaTime;
			if (this._curTimeForNewIdle >= this._timeForNewIdle)
			{
				this._isIdlePlay = true;
				// The integer Random.Range excludes its upper bound, so any clip index from 0 to
				// count minus one can play.
				int clipCount = this.idleAnimation.anim.clips.Length;
				this.idleAnimation.Play(UnityEngine.Random.Range(0, clipCount));
			}
		}
	}

	private void OnEnable()
	{
		this.Start();
	}

	private void OnTriggerEnter(Collider other)
	{
		// _isGameOvered lets GameOver fire only once per activation, even if the trigger is
		// entered again.
		if (other.tag == "Player" && !this._isGameOvered)
		{
			this._isGameOvered = true;
			Game.player.GameOver();
		}
	}

	private void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		if (frame.eventInfo == "EndAnim")
		{
			this.SetNewTimeForIdle();
			this._curTimeForNewIdle = 0f;
			this._isIdlePlay = false;
		}
	}
}
