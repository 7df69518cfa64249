/*
 * A plane tail piece whose Init places it through SetPos and shows the plane_carcass_3 frame from
 * the Plane collection.
 */
using UnityEngine;

public class PlaneTail1 : Part {
	//local---
	[SerializeField]
	float _z = 0;	
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = -3.243023f;	
	[SerializeField]
	float _y = -0.16045f;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);	
		SetSprite ("Sprite Collections/Player/Plane Data/Plane", _size, "plane_carcass_3");
	}
}
