// Plain stand-in of iTween: ScaleTo tweens a target's localScale over game time and sends its oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutBounce
	}

	public enum LoopType
	{
		none
	}

	Vector3 _from;
	Vector3 _to;
	float _time;
	float _elapsed;
	EaseType _ease;
	string _onComplete;
	GameObject _onCompleteTarget;

	/// <summary>
	/// Needs scale, time and an EaseType easetype, where iTween has defaults; without
	/// oncompletetarget no message is sent, where iTween messages the tweened object.
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween._from = target.transform.localScale;
		tween._to = (Vector3)args["scale"];
		tween._time = Convert.ToSingle(args["time"]);
		tween._ease = (EaseType)args["easetype"];
		tween._onComplete = (string)args["oncomplete"];
		tween._onCompleteTarget = (GameObject)args["oncompletetarget"];
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.enabled = false;
			Destroy(tween);
		}
	}

	void Update() {
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		transform.localScale = _from + (_to - _from) * (_ease == EaseType.linear ? t : Bounce(t));
		if (t >= 1f) {
			enabled = false;
			Destroy(this);
			if (_onCompleteTarget != null) {
				_onCompleteTarget.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static float Bounce(float t) {
		if (t < 1f / 2.75f) {
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
