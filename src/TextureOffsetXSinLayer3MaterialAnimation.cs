/*
 * Scrolls several texture layers of one material, each at its own speed plus a small horizontal
 * sine wobble. Awake builds each layer's property name and reads its starting vector. Update then
 * advances only the offset part of each vector from the value written the frame before.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/TextureOffsetXSinLayer3MaterialAnimation")]
public sealed class TextureOffsetXSinLayer3MaterialAnimation : MonoBehaviour
{
	/// <summary>
	/// Holds per-texture settings plus the property name, start vector and wobble clock cached for
	/// that texture.
	/// </summary>
	[Serializable]
	public sealed class UVLayer
	{
		public Vector2 speed;
		public String textureName;
		internal Vector4 _lastUV0;

		internal String _textureOffsetName;
		internal float _time;
	}

	public Material material;
	public UVLayer[] uvLayers;

	public bool normalize;
	public bool randomize;

	public void Awake()
	{
		if (!material && gameObject.renderer)
		{
			material=gameObject.renderer.material;
		}

		foreach (UVLayer uvLayer in uvLayers)
		{
			// Unity stores a texture's tiling in xy and its offset in zw of this vector.
			uvLayer._textureOffsetName=uvLayer.textureName+"_ST";
			uvLayer._lastUV0=material.GetVector(uvLayer._textureOffsetName);

			if (randomize)
			{
				// This uses the integer Range, so each layer's wobble clock starts at a whole
				// number from 0 to 99.
				uvLayer._time=UnityEngine.Random.Range(0,100);
				material.SetVector(uvLayer._textureOffsetName,new Vector4(uvLayer._lastUV0.x,uvLayer._lastUV0.y,UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f)));
			}
		}
	}

	public void Update()
	{
		foreach (UVLayer uvLayer in uvLayers)
		{
			uvLayer._time+=Time.deltaTime;
			Vector2 uv=new Vector2(uvLayer._lastUV0.z,uvLayer._lastUV0.w)+uvLayer.speed*Time.deltaTime;

			// The wobble runs at 3 rad/s with amplitude 0.0005, about one cycle every 2.1 s, and
			// it is added to the running offset each frame.
			uv.x+=Mathf.Sin(uvLayer._time*3)*0.0005f;

			if (normalize)
			{
				uv.x=uv.x%1.0f;
				uv.y=uv.y%1.0f;
			}

			// Tiling xy stays as read at Awake; only the offset in zw changes.
			material.SetVector(uvLayer._textureOffsetName,new Vector4(uvLayer._lastUV0.x,uvLayer._lastUV0.y,uv.x,uv.y));

			uvLayer._lastUV0.z=uv.x;
			uvLayer._lastUV0.w=uv.y;
		}
	}
}
