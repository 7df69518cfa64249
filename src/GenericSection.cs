/*
 * Section whose length is set directly in the asset, with a default of 100, and whose ground
 * generator is assigned directly.
 */
using Stone;
using UnityEngine;

public class GenericSection : Section
{
	[Info("Генератор земли", "Генератор, который создаёт земную поверхность")]
	public GroundGenerator groundGenerator;
	
	[Info("Длинна секции", "Длинна секции")]
	public float length = 100;

	public sealed override float Length
	{
		get { return length; }
	}

	public override GroundGenerator GroundGenerator
	{
		get { return groundGenerator; }
	}
}
