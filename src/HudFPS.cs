using UnityEngine;

/// <summary>
/// Shows the frame rate in the GUIText beside it, averaged over each updateInterval of real time.
/// </summary>
public class HudFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;

	private int _frames;
	private float _intervalStart;

	void Start() {
		_intervalStart = Time.realtimeSinceStartup;
	}

	void Update() {
		float elapsed = Time.realtimeSinceStartup - _intervalStart;
		if (elapsed >= updateInterval) {
			guiText.text = (_frames / elapsed).ToString("f0") + " fps";
			_frames = 0;
			_intervalStart += elapsed;
		}
		_frames++;
	}
}
