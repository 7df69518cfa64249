// Plain stand-in of Unity's legacy Animation: a state per clip that Play turns on; nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
	}

	public partial class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; private set; }
		public float time { get; set; }
		public bool enabled { get; set; }
	}

	public partial class Animation
	{
		AnimationClip _clip;
		AnimationClip[] clips = new AnimationClip[0];
		[System.NonSerialized] List<AnimationState> _states;

		public AnimationClip clip { get { return _clip; } set { _clip = value; _states = null; } }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name] {
			get {
				if (_states == null) {
					_states = new List<AnimationState>();
					var all = new List<AnimationClip>(clips);
					if (_clip != null) all.Insert(0, _clip);
					foreach (AnimationClip c in all) {
						if (c != null && !_states.Exists(s => s.clip.name == c.name)) _states.Add(new AnimationState(c));
					}
				}
				return _states.Find(s => s.clip.name == name);
			}
		}

		internal override void OnEnabled() {
			if (playAutomatically) Play();
		}

		// plays the default clip, stopping the others
		public bool Play() {
			AnimationState state = _clip != null ? this[_clip.name] : null;
			if (state == null) return false;
			foreach (AnimationState s in _states) s.enabled = s == state;
			return true;
		}
	}
}
