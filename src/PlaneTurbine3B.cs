/*
 * The back half of turbine 3, whose Init places it through SetPos and plays the Turbine3B clip
 * from PlaneAnim.
 */
using UnityEngine;

public class PlaneTurbine3B : Part {
	//local---
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = -1.804802f;	
	[SerializeField]
	float _y = 0.2529402f;	
	[SerializeField]
	float _z = 0.0001f;	
	[SerializeField]
	float _animSpeed = 16;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);
		SetAnim ("Sprite Collections/Player/PlaneAnim", _size, _animSpeed, "Turbine3B");
	}
}
