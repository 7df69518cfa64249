/*
 * Initializes a Part with SetPos and SetSprite using persone_hand_2, then forces its local depth
 * to -0.0001.
 */
using UnityEngine;

public class Hand2 : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.05700493f;
	[SerializeField] float _y = 0.6892443f;
	[SerializeField] float _z;
	[SerializeField] float _angle = 195f;

	public override void Init()
	{
		SetPos(_x, _y, _z, _angle);
		SetSprite("Sprite Collections/Player/Doc Data/Doc", _size, "persone_hand_2");
		// Runs after SetPos, so the serialized _z is overwritten here.
		Vector3 localPosition = transform.localPosition;
		localPosition.z = -0.0001f; //Hide strip behind the body
		transform.localPosition = localPosition;
	}
}
