/*
 * Section whose length comes from groundGeneratorData at Initialize, and whose stage start and end
 * points shorten its playable length in Section's helpers.
 */
using Stone;
using UnityEngine;
using Debug = UnityEngine.Debug;

public sealed class CustomSection : Section
{
	private float _length;
	[Info("Длинна секции", "Длинна секции")]
	public bool StrictedHeight;
	
	[SerializeField, HideInInspector] 
	public Vector3 __savedPosition;

	[HideInInspector, SerializeField]
	public GroundGeneratorData groundGeneratorData;
	public Vector3 stageStartPoint;
	public Vector3 stageEndPoint;
	
	[Info("Генератор земли", "Генератор, который создаёт земную поверхность")]
	public GroundGenerator groundGenerator;

	public sealed override float Length
	{
		get { return _length; }
	}

	public override GroundGenerator GroundGenerator
	{
		get { return groundGenerator; }
	}

	public override bool Initialize()
	{
		if (base.Initialize())
		{
			if (groundGeneratorData)
				_length = groundGeneratorData.Length;
			return true;
		}
		return false;
	}
}
