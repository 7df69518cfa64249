// Plain stand-in of Unity's legacy Animation: states whose time runs in game time; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		[SerializeField] float _length;
		[SerializeField] WrapMode _wrapMode;

		public float length { get { return _length; } internal set { _length = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }
	}

	public partial class AnimationState
	{
		float _time, _anchor, _speed = 1f;
		bool _enabled;

		internal AnimationState(AnimationClip clip, WrapMode wrapMode) {
			this.clip = clip;
			this.wrapMode = wrapMode;
			weight = 1f;
		}

		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }

		// brings the time up to now; a state that does not loop stops and rewinds at its end
		void Advance() {
			float now = Time.time;
			if (_enabled) {
				_time += (now - _anchor) * _speed;
				bool endless = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
				if (!endless && (_speed >= 0f ? _time >= length : _time <= 0f)) {
					_enabled = false;
					_time = 0f;
				}
			}
			_anchor = now;
		}

		public float time { get { Advance(); return _time; } set { Advance(); _time = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get { return _speed; } set { Advance(); _speed = value; } }
		public bool enabled { get { Advance(); return _enabled; } set { Advance(); _enabled = value; } }
	}

	public partial class Animation : IEnumerable
	{
		[SerializeField] AnimationClip _clip;
		[SerializeField] AnimationClip[] clips = new AnimationClip[0];
		[SerializeField] bool _playAutomatically = true;
		[SerializeField] WrapMode _wrapMode;
		[System.NonSerialized] List<AnimationState> _states;

		public AnimationClip clip { get { return _clip; } set { _clip = value; _states = null; } }
		public bool playAutomatically { get { return _playAutomatically; } set { _playAutomatically = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		List<AnimationState> States() {
			if (_states == null) {
				_states = new List<AnimationState>();
				var all = new List<AnimationClip>(clips);
				if (_clip != null) all.Insert(0, _clip);
				foreach (AnimationClip c in all) {
					if (c != null && this[c.name] == null) _states.Add(new AnimationState(c, _wrapMode != WrapMode.Default ? _wrapMode : c.wrapMode));
				}
			}
			return _states;
		}

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in States()) {
					if (s.name == name) return s;
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator() { return States().GetEnumerator(); }

		internal override void OnEnabled() {
			if (_playAutomatically) Play();
		}

		public bool Play() { return _clip != null && Play(_clip.name); }

		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in States()) {
				if (s != state) Stop(s);
			}
			state.enabled = true;
			return true;
		}

		static void Stop(AnimationState s) {
			s.enabled = false;
			s.time = 0f;
		}

		public void Stop() {
			foreach (AnimationState s in States()) Stop(s);
		}

		public void Stop(string name) {
			AnimationState s = this[name];
			if (s != null) Stop(s);
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in States()) {
					if (s.enabled) return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public void Sample() { }
	}
}
