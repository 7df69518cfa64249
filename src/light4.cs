/*
 * Positions an animated light piece without a rotation angle and loads its LightAbsorb clip from
 * the GyroAnim collection.
 */
using UnityEngine;

public class Light4 : Part {

	[SerializeField]
	private float _animSpeed;
	[SerializeField]
	private float _size = 10.0f;
	[SerializeField]
	private float _x = -0.9921207f;
	[SerializeField]
	private float _y = 0.9537392f;
	[SerializeField]
	private float _z = -0.0002f;

	public override void Init() {
		SetPos(_x, _y, _z);
		SetAnim("Sprite Collections/Player/GyroAnim", _size, _animSpeed, "LightAbsorb");
		// Runs after SetAnim, so the clip is loaded but does not start on its own; it waits for an
		// explicit play call.
		anim.playAutomatically = false;
	}
}
