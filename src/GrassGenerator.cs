/*
 * Builds a grass strip mesh along a ground's surface, with one top and one bottom vertex for each
 * ground point. The tops are pushed out by the height along a smoothed normal, and the two end
 * pairs stand straight up. U follows world x so the texture runs on across neighbouring grounds.
 * The mesh goes on a cached renderable parented to the ground, and false is returned when there is
 * no generator or no point.
 */
using UnityEngine;
using Stone;

public sealed class GrassGenerator : GeometryGenerator
{
	[Stone.Info("Размер текстуры")]
	public Vector2 textureSize;
	[Stone.Info("Сдвиг текстуры")]
	public Vector2 UVOffset;
	[Stone.Info("Материал", "Материал подслоя")]
	public Material material;
	[Stone.Info("Высота", "Высота слоя")]
	public float height = 16;

	public override bool GenerateGeometry(Ground ground, Vector3 startPoint, ref Vector3 min, ref Vector3 max)
	{
		var groundGeneratro = ground.GroundGenerator;
		
		if (!groundGeneratro)
		{
			return false;
		}

		int pointsCount = groundGeneratro.GroundPointsCount;
		
		if (pointsCount == 0)
		{
			return false;
		}
		
		var terrainVerts = new Vector3[pointsCount * 2];
		var terrainUVs = new Vector2[pointsCount * 2];
		Vector2 uv = new Vector2();

		// With height 16 and textureSize.y 32, V rises 0.5 across the strip; a zero texture height
		// falls back to a full repeat.
		float yOffset = textureSize.y == 0 ? 1 : height / textureSize.y;

		var p0 = groundGeneratro.StartPoint; // not using transform's position because it can be parent of ground, and mesh is child of ground
		terrainVerts[1] = p0;
		terrainVerts[0] = p0 + new Vector3(0, height, 0);
		
		float unitFraction = 1 / textureSize.x;
		// Folding the ground's world x into the U offset keeps the pattern continuous: texture
		// width 64 at ground x 160 adds 2.5, of which only the fraction 0.5 is kept.
		float uvOffsetX = (UVOffset.x + ground.transform.position.x * unitFraction) % 1;
		uv = new Vector2(p0.x * unitFraction + uvOffsetX, UVOffset.y);
		terrainUVs[1] = uv;
		uv.y += yOffset;
		terrainUVs[0] = uv;
		var lastHoriz = new Vector2(1, 0);

		
		groundGeneratro.IterateGroundPoints(0, (ref Vector3 point, int index) =>
		{
			if (index == 0)
			{
				return false;
			}
			var currentPoint = point;
			var delta = currentPoint - p0;
			// This is perpendicular to the average of the previous and current segment vectors,
			// which are unnormalised, so longer segments weigh more. A flat segment (100,0) after
			// the initial (1,0) gives (0,50.5), which normalises to straight up.
			var dir = new Vector2(-(lastHoriz.y + delta.y) * 0.5f, (lastHoriz.x + delta.x) * 0.5f);
			lastHoriz = delta;
			dir.Normalize();
			dir *= height;
			
			var p1 = currentPoint;
			var p11 = currentPoint + new Vector3(dir.x, dir.y, 0.0f);
			int vertIndex = index * 2;
			
			terrainVerts[vertIndex] = p11;
			terrainVerts[vertIndex + 1] = p1;

			uv = new Vector2(p11.x * unitFraction + uvOffsetX, UVOffset.y);
			terrainUVs[vertIndex + 1] = uv;
			uv.y += yOffset;
			terrainUVs[vertIndex] = uv;

			p0 = currentPoint;
			return false;
		});
		
		// The last pair is rewritten from EndPoint with a vertical offset, replacing what the loop
		// wrote for the final point.
		p0 = groundGeneratro.EndPoint;
		terrainVerts[pointsCount * 2 - 1] = p0;
		terrainVerts[pointsCount * 2 - 2] = p0 + new Vector3(0, height, 0);
		uv = new Vector2(p0.x * unitFraction + uvOffsetX, UVOffset.y);
		terrainUVs[pointsCount * 2 - 1] = uv;
		uv.y += yOffset;
		terrainUVs[pointsCount * 2 - 2] = uv;

		var go = GroundGenerator.GetLayerObject(ground);
		
		go.transform.position = startPoint;
		var meshData = Util.GetOrCreateMesh(go);
		meshData.vertices = terrainVerts;
		meshData.triangles = GeometryUtil.GenerateTriangleLine(terrainVerts.Length / 2);
		meshData.uv = terrainUVs;
		meshData.Optimize();
		meshData.RecalculateBounds();

		var renderer = go.renderer;
		renderer.sharedMaterial = material;


		return true;
	}
}
