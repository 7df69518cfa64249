/*
 * Initializes a Part with SetPos at angle 0 and SetAnim with the Frozen clip, then turns off the
 * sprite's playAutomatically flag.
 */
using UnityEngine;

public class Frozen : Part
{
	[SerializeField] float _size = 10f;
	[SerializeField] float _x = -0.9921207f;
	[SerializeField] float _y = 0.9537392f;
	[SerializeField] float _z = -0.0002f;
	[SerializeField] float _animSpeed;

	public override void Init()
	{
		SetPos(_x, _y, _z, 0f);
		SetAnim("Sprite Collections/Player/DocAnim", _size, _animSpeed, "Frozen");
		anim.playAutomatically = false;
	}
}
