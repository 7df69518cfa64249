/*
 * Initializes a Part with SetPos from its serialized fields, including a -0.0001 depth, then
 * SetSprite with persone_hand_3.
 */
using UnityEngine;

public class Hand3 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = 0.9756107f;
	[SerializeField] float _y = 0.633378f;
	[SerializeField] float _z = -0.0001f;
	[SerializeField] float _angle = 105f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetSprite("Sprite Collections/Player/Doc Data/Doc", _size, "persone_hand_3");
	}
}
