/*
 * The front half of turbine 1, whose Init places it through SetPos, plays the Turbine1F clip and
 * adds a frictionless, bouncy Hover collider.
 */
using UnityEngine;

public class PlaneTurbine1F : Part {
	//local---
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = -2.470325f;	
	[SerializeField]
	float _y = -1.895184f;	
	[SerializeField]
	float _z = -0.0001f;	
	[SerializeField]
	float _animSpeed = 16;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);	
		SetAnim ("Sprite Collections/Player/PlaneAnim", _size, _animSpeed, "Turbine1F");
		SetCollider (Vector3.zero, 1, "Hover");
	}
}
