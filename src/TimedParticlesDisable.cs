/*
 * Deactivates target, or its own GameObject when unset, once time seconds have passed since it was
 * enabled; each enable restarts the count.
 */
using UnityEngine;

[AddComponentMenu("AroundTheWorld/TimedParticlesDisable")]
public class TimedParticlesDisable : MonoBehaviour {

	public GameObject target;
	public float time;

	private float _elapsedTime;

	public void OnEnable () {
		_elapsedTime = 0;
		if (target == null) {
			target = gameObject;
		}
	}

	private void Update () {
		_elapsedTime += Time.deltaTime;
		if (_elapsedTime >= time && target != null) {
			target.SetActiveRecursively(false);
		}
	}
}
