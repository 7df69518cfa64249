/*
 * Scrolls a texture offset at constant speed plus a slight horizontal sine term driven by game
 * time, accumulating from the offset read at Awake.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/TextureOffsetXSinMaterialAnimation")]
public sealed class TextureOffsetXSinMaterialAnimation : MonoBehaviour
{
	public Material material;

	public String textureName;

	public bool normalize;
	public bool randomize;
	public Vector2 speed;

	private Vector2 _lastUV;

	public void Awake()
	{
		if (!material && gameObject.renderer)
		{
			material = gameObject.renderer.material;
		}

		_lastUV = material.GetTextureOffset(textureName);
	}

	public void Update()
	{
		Vector2 uv = _lastUV + speed * Time.deltaTime;

		// This adds up to 0.0005 at 3 rad/s. Because it goes into the accumulated offset, the term
		// sums over frames rather than swinging about the straight path.
		uv.x += Mathf.Sin(Time.time * 3) / 2000f;
		
		if (normalize)
		{
			uv.x = uv.x % 1.0f;
			uv.y = uv.y % 1.0f;
		}

		material.SetTextureOffset(textureName, uv);

		// This value is what the next frame builds on, so offsets set elsewhere are replaced.
		_lastUV = uv;
	}
}
