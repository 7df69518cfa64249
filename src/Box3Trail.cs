/*
 * Initializes a Part with SetPos from its serialized fields, then SetAnim with the Box3 clip at a
 * fixed speed of 15.
 */
using UnityEngine;

public class Box3Trail : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -1.876652f;
	[SerializeField] float _y = 1.243982f;
	[SerializeField] float _z;
	[SerializeField] float _angle = -20f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetAnim("Sprite Collections/Player/GyroAnim", _size, 15, "Box3");
	}
}
