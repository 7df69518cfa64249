/*
 * Initializes a Part with SetPos at angle 0, then SetAnim with the Smoke clip at a default size of
 * 20 and speed of 24.
 */
using UnityEngine;

public class Smoke : Part
{
	[SerializeField] float _size = 20f;
	[SerializeField] float _x = -0.9921207f;
	[SerializeField] float _y = 0.9537392f;
	[SerializeField] float _z = -0.0002f;
	[SerializeField] float _animSpeed = 24f;

	public override void Init()
	{
		SetPos(_x, _y, _z, 0f);
		SetAnim("Sprite Collections/Player/DocAnim", _size, _animSpeed, "Smoke");
	}
}
