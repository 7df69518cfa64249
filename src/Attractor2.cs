/*
 * Initializes one Part by calling SetPos with its serialized fields, then SetRigid with 0.1,
 * SetHinge, and SetSprite with gyro_attractor_2.
 */
using UnityEngine;

public class Attractor2 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = 2.013214f;
	[SerializeField] float _y = 0.9256144f;
	[SerializeField] float _z = 0.0001f;
	[SerializeField] float _angle = -15f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(0.1f);
		SetHinge();
		SetSprite("Sprite Collections/Player/Gyro Data/Gyro", _size, "gyro_attractor_2");
	}
}
