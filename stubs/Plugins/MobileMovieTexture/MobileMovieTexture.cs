// Plain stand-in of Mobile Movie Texture: a movie is a placeholder asset Resources/Movies/<Path without extension> that "plays" for its length in game time.
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	public delegate void OnFinished(MobileMovieTexture sender);

	public event OnFinished onFinished;

	[SerializeField]
	string m_path;
	bool _playing;
	float _time;
	float _length;

	public string Path {
		get { return m_path; }
		set { m_path = value; }
	}

	public bool pause { get; set; }

	public bool isPlaying {
		get { return _playing && !pause; }
	}

	public void Play() {
		MovieClipAsset movie = string.IsNullOrEmpty(m_path) ? null : Resources.Load("Movies/" + System.IO.Path.ChangeExtension(m_path, null), typeof(MovieClipAsset)) as MovieClipAsset;
		_length = movie != null ? movie.length : 1f;
		_time = 0f;
		_playing = true;
		pause = false;
		Debug.Log("MobileMovieTexture: play " + m_path + " (" + _length + " s)");
	}

	public void Stop() {
		_playing = false;
		pause = false;
	}

	void Update() {
		if (!_playing || pause) {
			return;
		}
		_time += Time.deltaTime;
		if (_time >= _length) {
			_playing = false;
			if (onFinished != null) {
				onFinished(this);
			}
		}
	}
}
