/*
 * Initializes a Part with SetPos from its serialized fields, then SetSprite with gyro_box_3,
 * without SetRigid or SetHinge.
 */
using UnityEngine;

public class Box3 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -1.876652f;
	[SerializeField] float _y = 1.243982f;
	[SerializeField] float _z;
	[SerializeField] float _angle = -20f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_box_3");
	}
}
