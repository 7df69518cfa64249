/*
 * Initializes a Part with SetPos, SetRigid using _mass, SetHinge at (_anchorX, _anchorY) with true
 * and -10, then SetSprite persone_hand_1, the same sprite as Hand1, at 315 degrees.
 */
using UnityEngine;

public class Hand5 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -1.003227f;
	[SerializeField] float _y = 0.412035f;
	[SerializeField] float _z = -0.007f;
	[SerializeField] float _angle = 315f;
	[SerializeField] float _mass = 0.05f;
	[SerializeField] float _anchorX = 0.02f;
	[SerializeField] float _anchorY = 0.26f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(_mass);
		SetHinge(new Vector3(_anchorX, _anchorY), true, -10f);
		SetSprite("Sprite Collections/Player/Doc Data/Doc", _size, "persone_hand_1");
	}
}
