/*
 * Initializes a Part with SetPos from its serialized fields, then SetSprite with persone_hand_1
 * from the Doc collection.
 */
using UnityEngine;

public class Hand1 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = 0.368082f;
	[SerializeField] float _y = 0.4432583f;
	[SerializeField] float _z;
	[SerializeField] float _angle = 105f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetSprite("Sprite Collections/Player/Doc Data/Doc", _size, "persone_hand_1");
	}
}
