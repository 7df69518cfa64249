/*
 * A plane trail effect in front of the body whose Init places it through SetPos and plays the
 * Trace clip from PlaneAnim.
 */
using UnityEngine;

public class PlaneTraceF : Part {
	//local---
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = -8.104468f;	
	[SerializeField]
	float _y = -8.800773f;	
	[SerializeField]
	float _z = -0.0001f;	
	[SerializeField]
	float _animSpeed = 18;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);
		SetAnim ("Sprite Collections/Player/PlaneAnim", _size, _animSpeed, "Trace");
	}
}
