/*
 * A plane nose fairing whose Init places it through SetPos and shows the plane_fairing_1 frame
 * from the Plane sprite collection.
 */
using UnityEngine;

public class PlaneNose2 : Part
{
	//local---
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = 0.7089672f;	
	[SerializeField]
	float _y = -1.008258f;	
	[SerializeField]
	float _z = -0.0003f;	
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);	
		SetSprite ("Sprite Collections/Player/Plane Data/Plane", _size, "plane_fairing_1");
	}
}
