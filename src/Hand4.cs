/*
 * Initializes a Part with SetPos, SetRigid using _mass, SetHinge at (_anchorX, _anchorY) with true
 * and -10, then SetSprite persone_hand_2, the same sprite as Hand2.
 */
using UnityEngine;

public class Hand4 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.6237545f;
	[SerializeField] float _y = 0.8067684f;
	[SerializeField] float _z = -0.007f;
	[SerializeField] float _angle = 135f;
	[SerializeField] float _mass = 0.05f;
	[SerializeField] float _anchorX;
	[SerializeField] float _anchorY = -0.2f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetRigid(_mass);
		SetHinge(new Vector3(_anchorX, _anchorY), true, -10f);
		SetSprite("Sprite Collections/Player/Doc Data/Doc", _size, "persone_hand_2");
	}
}
