/*
 * Builds a quad mesh that spans rectangle and is textured with the named atlas sprite, on Awake or
 * from the Generate context menu.
 */
using UnityEngine;
using Stone;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[AddComponentMenu("AroundTheWorld/UISpriteRectangle")]
public class UISpriteRectangle : MonoBehaviour {

	public Rect rectangle;
	public UIAtlas atlas;
	public string spriteName;
	
	void Awake() {
		Generate();
	}
	
	[ContextMenu("Generate")]
	void Generate() {
		if (atlas == null) return;	
		var sprites = atlas.spriteList;
		var sprite = sprites.Find(s => s.name == spriteName);
		if (sprite != null) {
			var texture = atlas.texture;
			// In pixel-coordinate atlases, the sprite's outer rect is converted to 0-to-1 texture
			// coordinates; nothing is built when the atlas is null or the sprite name is not
			// found.
			var uv = atlas.coordinates == UIAtlas.Coordinates.Pixels ? NGUIMath.ConvertToTexCoords(sprite.outer, texture.width, texture.height) : sprite.outer;
			var meshFilter = GetComponent<MeshFilter>();
			GeometryUtil.CreateQuad(meshFilter, rectangle.xMin, rectangle.xMax, rectangle.yMin, rectangle.yMax, uv.xMin, uv.yMin, uv.xMax, uv.yMax);
			meshFilter.sharedMesh.uv2 = new Vector2[]{ new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		}
	}

}
