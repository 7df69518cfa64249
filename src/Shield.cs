/*
 * Initializes a Part with SetPos from its serialized fields, then SetAnim on DocAnim with the
 * single Shield clip at _animSpeed.
 */
using UnityEngine;

public class Shield : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.9921207f;
	[SerializeField] float _y = 0.9537392f;
	[SerializeField] float _z = -0.0002f;
	[SerializeField] float _angle = 345f;
	[SerializeField] float _animSpeed = 8f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetAnim("Sprite Collections/Player/DocAnim", _size, _animSpeed, "Shield");
	}
}
