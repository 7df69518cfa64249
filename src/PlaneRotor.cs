/*
 * A plane rotor whose Init places it through SetPos and adds the looping Rotor clip from the
 * PlaneAnim resources.
 */
using UnityEngine;

public class PlaneRotor : Part {
	//local---
	[SerializeField]
	float _z = 0;	
	[SerializeField]
	float _size = 10;	
	[SerializeField]
	float _x = 2.06077f;	
	[SerializeField]
	float _y = -0.9947081f;	
	[SerializeField]
	float _rotorSpeed = 20;
	//-------
	
	public override void Init ()
	{
		SetPos (_x, _y, _z);
		SetAnim ("Sprite Collections/Player/PlaneAnim", _size, _rotorSpeed, "Rotor");
	}
}
