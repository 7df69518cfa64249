// Plain stand-in of Unity's audio: sources track what plays and for how long in game time; nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public partial class AudioClip
	{
		[SerializeField] float _length;

		internal AudioClip() { }

		public float length { get { return _length; } internal set { _length = value; } }
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public partial class AudioSource
	{
		[SerializeField] AudioClip _clip;
		[SerializeField] float _volume = 1f;
		[SerializeField] float _pitch = 1f;
		[SerializeField] bool _loop;
		[SerializeField] bool _playOnAwake = true;
		[SerializeField] bool _mute;
		[SerializeField] AudioRolloffMode _rolloffMode;
		[SerializeField] float _minDistance = 1f;
		[SerializeField] float _maxDistance = 500f;
		[NonSerialized] bool _playing, _paused;
		[NonSerialized] float _start, _pausedAt, _oneShotEnd;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp(value, 0f, 1f); } }
		public float pitch { get { return _pitch; } set { _pitch = value; } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public bool mute { get { return _mute; } set { _mute = value; } }
		public AudioRolloffMode rolloffMode { get { return _rolloffMode; } set { _rolloffMode = value; } }
		public float minDistance { get { return _minDistance; } set { _minDistance = value; } }
		public float maxDistance { get { return _maxDistance; } set { _maxDistance = value; } }

		internal override void OnEnabled() {
			if (_playOnAwake && _clip != null) Play();
		}

		public void Play() {
			if (_clip == null) return;
			_start = Time.time - (_paused ? _pausedAt / _pitch : 0f);
			_playing = true;
			_paused = false;
		}

		public void Stop() {
			_playing = _paused = false;
			_oneShotEnd = 0f;
		}

		public void Pause() {
			if (!isPlaying) return;
			_pausedAt = time;
			_paused = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip != null) _oneShotEnd = Mathf.Max(_oneShotEnd, Time.time + clip.length / Mathf.Abs(_pitch));
		}

		// seconds into the clip
		public float time {
			get {
				if (_paused) return _pausedAt;
				if (!_playing || _clip == null) return 0f;
				float t = (Time.time - _start) * _pitch;
				return _loop && _clip.length > 0f ? t % _clip.length : t;
			}
			set { _start = Time.time - value / _pitch; }
		}

		public bool isPlaying {
			get {
				bool clipPlays = _playing && !_paused && _clip != null && (_loop || (Time.time - _start) * Mathf.Abs(_pitch) < _clip.length);
				return clipPlays || Time.time < _oneShotEnd;
			}
		}
	}
}
