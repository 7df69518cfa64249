/*
 * Scrolls a texture offset at constant speed. Each frame adds speed times frame time to the offset
 * written the frame before, starting from the offset read at Awake.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/TextureOffsetMaterialAnimation")]
public sealed class TextureOffsetMaterialAnimation : MonoBehaviour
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

		// The offset is read only once; after that this component's own running value is what gets
		// written.
		_lastUV = material.GetTextureOffset(textureName);
	}

	public void Update()
	{
		Vector2 uv = _lastUV + speed * Time.deltaTime;
		
		if (normalize)
		{
			// This keeps the offset small. The sign survives, so -1.25 becomes -0.25.
			uv.x = uv.x % 1.0f;
			uv.y = uv.y % 1.0f;
		}

		material.SetTextureOffset(textureName, uv);

		_lastUV = uv;
	}
}
