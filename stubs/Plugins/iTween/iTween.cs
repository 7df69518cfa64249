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
		none,
		loop,
		pingPong
	}

	Vector3 _from;
	Vector3 _to;
	float _time;
	float _elapsed;
	EaseType _ease;
	LoopType _loop;
	string _onComplete;
	GameObject _onCompleteTarget;
	bool _stopped;

	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween._from = target.transform.localScale;
		tween._to = args.ContainsKey("scale") ? (Vector3)args["scale"] : tween._from;
		tween._time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		object ease = args["easetype"];
		tween._ease = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : ease != null ? (EaseType)ease : EaseType.linear;
		tween._loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		tween._onComplete = args["oncomplete"] as string;
		tween._onCompleteTarget = args["oncompletetarget"] as GameObject;
		if (tween._onCompleteTarget == null) {
			tween._onCompleteTarget = target;
		}
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween._stopped = true;
			Destroy(tween);
		}
	}

	void Update() {
		if (_stopped) {
			return;
		}
		_elapsed += Time.deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		transform.localScale = _from + (_to - _from) * Ease(t);
		if (t < 1f) {
			return;
		}
		if (_loop == LoopType.none) {
			_stopped = true;
			Destroy(this);
			if (!string.IsNullOrEmpty(_onComplete) && _onCompleteTarget != null) {
				_onCompleteTarget.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		_elapsed = 0f;
		if (_loop == LoopType.pingPong) {
			Vector3 from = _from;
			_from = _to;
			_to = from;
		}
	}

	float Ease(float t) {
		if (_ease == EaseType.linear) {
			return t;
		}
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
