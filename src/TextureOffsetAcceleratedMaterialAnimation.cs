/*
 * Scrolls a texture offset whose speed is reset to speed on each enable. The speed then grows by
 * acceleration per second and is clamped per axis to the caps. The offset is accumulated from the
 * value read at Awake.
 */
using System;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Animations/TextureOffsetAcceleratedMaterialAnimation")]
public sealed class TextureOffsetAcceleratedMaterialAnimation : MonoBehaviour
{
	public Material material;

	public String textureName;

	public Vector2 speed;
	public Vector2 acceleration;

	public Vector2 speedMinCap;
	public Vector2 speedMaxCap;

	internal Vector2 currentSpeed;

	public bool normalize;
	public bool randomize;

	private Vector2 _lastUV;

	public void Awake()
	{
		// The renderer's material is used only when none was assigned.
		if (!material && gameObject.renderer)
		{
			material = gameObject.renderer.material;
		}

		_lastUV = material.GetTextureOffset(textureName);
	}

	public void OnEnable()
	{
		currentSpeed = speed;
	}

	public void Update()
	{
		currentSpeed += acceleration * Time.deltaTime;

		// The min cap is applied first, then the max cap, so overlapping caps resolve to the max.
		// Min 3 with max 2 gives 2.
		currentSpeed = Vector2.Max(speedMinCap, currentSpeed);
		currentSpeed = Vector2.Min(speedMaxCap, currentSpeed);

		Vector2 uv = _lastUV + currentSpeed * Time.deltaTime;

		if (normalize)
		{
			// % keeps the sign, so scrolling in the negative direction stays within (-1, 0].
			uv.x = uv.x % 1.0f;
			uv.y = uv.y % 1.0f;
		}

		material.SetTextureOffset(textureName, uv);

		// The next frame builds on this value, so offset changes made elsewhere are overwritten.
		_lastUV = uv;
	}
}
