/*
 * Holds camera tuning values as a ScriptableObject asset: projection flag, player screen
 * placement, forward distance bounds and acceleration limit, with no logic of its own.
 */
using UnityEngine;

public class CameraData : ScriptableObject {
	public bool orthographic;

	public float playerPositionYUp           = 0.8f;
	public float playerPositionYBottom       = 0.2f;
	public float playerReferenceHeight       = 50f;
	public float playerPositionXSlow         = 0.4f;
	public float playerPositionXFast         = 0.2f;
	public float minimumForwardDistance      = 50f;
	public float maximumForwardDistance      = 150f;
	public Vector2 accelerationMax           = new Vector2(1f, 1f);
}
