// Plain stand-in of Unity's audio: sources track what plays and for how long in game time; nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public partial class AudioClip
	{
		internal AudioClip() { }

		public float length { get; internal set; }
	}

	public partial class AudioSource
	{
		float _volume = 1f;
		[NonSerialized] bool _playing;
		[NonSerialized] float _start, _oneShotEnd;

		public AudioClip clip { get; set; }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp(value, 0f, 1f); } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }
		public float maxDistance { get; set; } = 500f;

		internal override void OnEnabled() {
			if (playOnAwake && clip != null) Play();
		}

		public void Play() {
			if (clip == null) return;
			_start = Time.time;
			_playing = true;
		}

		public void Stop() {
			_playing = false;
			_oneShotEnd = 0f;
		}

		/// <summary>
		/// volumeScale is ignored here, where Unity scales the one-shot's loudness by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip != null) _oneShotEnd = Mathf.Max(_oneShotEnd, Time.time + clip.length);
		}

		public bool isPlaying {
			get { return (_playing && clip != null && (loop || Time.time - _start < clip.length)) || Time.time < _oneShotEnd; }
		}
	}
}
