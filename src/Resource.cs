/*
 * Lends out materials built on the shader loaded from the BlendTextureColorAdditive resources
 * path; callers hand them back through ReturnMAterialBlendTextureColorAdditive so they can be
 * reused.
 */
using UnityEngine;

internal static class Resource
{
	public const string BlendTextureColorAdditive = "Shaders/BlendTextureRMaskColorAdditive";
	private static readonly Stone.ResourcePool<Material> _highlightMAterialResource = new Stone.ResourcePool<Material>
	(
		delegate
		{
			// Each new pooled material is a copy of a freshly created base material.
			var baseMaterial = new Material((Shader)Resources.Load(BlendTextureColorAdditive));
			return (Material)Object.Instantiate(baseMaterial);
		}, 4, 0
	);

	public static Material GetMaterialBlendTextureColorAdditive()
	{
		return _highlightMAterialResource.Get();
	}

	public static void ReturnMAterialBlendTextureColorAdditive(Material material)
	{
		_highlightMAterialResource.Return(material);
	}
}
