namespace Stone {

using UnityEngine;

/// <summary>
/// Quads and strips in the xy plane facing -z. Quad corners run bottom-left, top-left, top-right,
/// bottom-right.
/// </summary>
public static class GeometryUtil
{
	public static void CreateQuad(ref GameObject gameObject, string name, float xMin, float xMax, float yMin, float yMax) {
		if (!gameObject) {
			gameObject = new GameObject(name);
			gameObject.AddComponent<MeshFilter>();
			gameObject.AddComponent<MeshRenderer>();
		}
		CreateQuad(gameObject.GetComponent<MeshFilter>(), xMin, xMax, yMin, yMax, 0, 0, 1, 1);
	}

	public static void CreateQuad(MeshFilter meshFilter, float xMin, float xMax, float yMin, float yMax, float uMin, float vMin, float uMax, float vMax) {
		Segment<Vector3> verts = new Vector3[4], normals = new Vector3[4];
		Segment<Vector2> uvs = new Vector2[4];
		Segment<int> tris = new int[6];
		CreateQuad(xMin, xMax, yMin, yMax, uMin, vMin, uMax, vMax, ref verts, ref normals, ref uvs, ref tris);
		var mesh = meshFilter.GetOrCreateMesh();
		mesh.vertices = verts.Array;
		mesh.uv = uvs.Array;
		mesh.triangles = tris.Array;
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// Writes 4 vertices, normals and uvs and 6 indices into the segments; a segment with no array
	/// gets one.
	/// </summary>
	public static void CreateQuad(float xMin, float xMax, float yMin, float yMax, float uMin, float vMin, float uMax, float vMax,
			ref Segment<Vector3> verts, ref Segment<Vector3> normals, ref Segment<Vector2> uvs, ref Segment<int> tris) {
		_set(ref verts, new Vector3(xMin, yMin), new Vector3(xMin, yMax), new Vector3(xMax, yMax), new Vector3(xMax, yMin));
		var back = new Vector3(0, 0, -1);
		_set(ref normals, back, back, back, back);
		_set(ref uvs, new Vector2(uMin, vMin), new Vector2(uMin, vMax), new Vector2(uMax, vMax), new Vector2(uMax, vMin));
		_set(ref tris, 0, 1, 2, 0, 2, 3);
	}

	/// <summary>
	/// Indices of a strip of vertex pairs (top at even index, bottom at odd), two triangles per
	/// segment between neighbouring pairs.
	/// </summary>
	public static int[] GenerateTriangleLine(int columns) {
		var tris = new int[System.Math.Max(0, columns - 1) * 6];
		for (int i = 0, t = 0; t < tris.Length; i += 2) {
			tris[t++] = i;
			tris[t++] = i + 2;
			tris[t++] = i + 3;
			tris[t++] = i;
			tris[t++] = i + 3;
			tris[t++] = i + 1;
		}
		return tris;
	}

	private static void _set<T>(ref Segment<T> segment, params T[] values) {
		if (segment.Array == null) {
			segment = new T[values.Length];
		}
		System.Array.Copy(values, segment.Array, values.Length);
	}
}

} // Stone
