/*
 * A plane trail effect behind the body whose Init places it through SetPos and plays the Trace
 * clip from PlaneAnim.
 */
using UnityEngine;

public class PlaneTraceB : Part {
	//local---
	[SerializeField]
	float _size = 6;	
	[SerializeField]
	float _x = -5.190662f;	
	[SerializeField]
	float _y = -3.71678f;	
	[SerializeField]
	float _z = 0.0001f;	
	[SerializeField]
	float _animSpeed = 18;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);
		SetAnim ("Sprite Collections/Player/PlaneAnim", _size, _animSpeed, "Trace");
	}
}
