// Plain stand-in of Unity's contact tests: sphere, oriented box and mesh triangles, each shifted by an offset.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		// a is a sphere or a box; n points from b to a; d > 0 is the depth, down to -Margin still counts as touching
		static bool Contact(Collider a, Vector3 oa, Collider b, Vector3 ob, out Vector3 n, out float d) {
			n = Vector3.up;
			d = 0f;
			if (b.kind == Collider.Kind.Mesh)
				return MeshContact(a, oa, (MeshCollider)b, ob, out n, out d);
			if (a.kind == Collider.Kind.Sphere) {
				Vector3 c = a.wc + oa;
				if (b.kind == Collider.Kind.Sphere) {
					Vector3 e = c - (b.wc + ob);
					float l = e.magnitude;
					n = l > 1e-6f ? e / l : Vector3.up;
					d = a.wr + b.wr - l;
					return d > -Margin;
				}
				return SphereBox(c, a.wr, b, ob, out n, out d);
			}
			if (b.kind == Collider.Kind.Sphere) {
				bool hit = SphereBox(b.wc + ob, b.wr, a, oa, out n, out d);
				n = -n;
				return hit;
			}
			return Sat(a.Corners(oa), b.Corners(ob), Axes(a, new[] { a.ax, a.ay, a.az, b.ax, b.ay, b.az }, new[] { b.ax, b.ay, b.az }), out n, out d);
		}

		// the axes to try between box a and another shape: the given ones, then each of a's axes crossed with each edge
		static List<Vector3> Axes(Collider a, Vector3[] first, Vector3[] edges) {
			List<Vector3> axes = new List<Vector3>(first);
			foreach (Vector3 x in new[] { a.ax, a.ay, a.az })
				foreach (Vector3 y in edges)
					axes.Add(Vector3.Cross(x, y));
			return axes;
		}

		// trigger overlap: exact for spheres, boxes and sphere/box against a mesh, by bounds for mesh against mesh
		static bool Overlap(Collider a, Vector3 oa, Collider b, Vector3 ob) {
			Vector3 n;
			float d;
			// Two meshes count as overlapping here with no test of their shapes, while Unity tests
			// the actual shapes when the meshes are convex.
			if (a.kind == Collider.Kind.Mesh && b.kind == Collider.Kind.Mesh)
				return true;
			if (a.kind == Collider.Kind.Mesh)
				return Contact(b, ob, a, oa, out n, out d) && d > 0f;
			return Contact(a, oa, b, ob, out n, out d) && d > 0f;
		}

		// n points from the box to the sphere
		static bool SphereBox(Vector3 c, float r, Collider box, Vector3 ob, out Vector3 n, out float d) {
			Vector3 o = box.wc + ob, rel = c - o, h = box.half;
			float x = Vector3.Dot(rel, box.ax), y = Vector3.Dot(rel, box.ay), z = Vector3.Dot(rel, box.az);
			if (Mathf.Abs(x) <= h.x && Mathf.Abs(y) <= h.y && Mathf.Abs(z) <= h.z) {
				float dx = h.x - Mathf.Abs(x), dy = h.y - Mathf.Abs(y), dz = h.z - Mathf.Abs(z);
				if (dx <= dy && dx <= dz) {
					n = box.ax * Mathf.Sign(x);
					d = r + dx;
				} else if (dy <= dz) {
					n = box.ay * Mathf.Sign(y);
					d = r + dy;
				} else {
					n = box.az * Mathf.Sign(z);
					d = r + dz;
				}
				return true;
			}
			Vector3 q = o + box.ax * Mathf.Clamp(x, -h.x, h.x) + box.ay * Mathf.Clamp(y, -h.y, h.y) + box.az * Mathf.Clamp(z, -h.z, h.z);
			Vector3 e = c - q;
			float l = e.magnitude;
			n = l > 1e-6f ? e / l : Vector3.up;
			d = r - l;
			return d > -Margin;
		}

		// separating axes between two point sets; n is the axis of least overlap, pointing from b to a
		static bool Sat(Vector3[] a, Vector3[] b, List<Vector3> axes, out Vector3 n, out float d) {
			n = Vector3.up;
			d = float.MaxValue;
			Vector3 ca = Vector3.zero, cb = Vector3.zero;
			foreach (Vector3 p in a) ca += p;
			foreach (Vector3 p in b) cb += p;
			Vector3 dir = ca / a.Length - cb / b.Length;
			foreach (Vector3 axis in axes) {
				float m = axis.sqrMagnitude;
				if (m < 1e-8f)
					continue;
				Vector3 l = axis / Mathf.Sqrt(m);
				float amin, amax, bmin, bmax;
				Project(a, l, out amin, out amax);
				Project(b, l, out bmin, out bmax);
				float o = Mathf.Min(amax - bmin, bmax - amin);
				if (o < -Margin)
					return false;
				if (o < d) {
					d = o;
					n = Vector3.Dot(l, dir) < 0f ? -l : l;
				}
			}
			return true;
		}

		static void Project(Vector3[] pts, Vector3 l, out float min, out float max) {
			min = float.MaxValue;
			max = float.MinValue;
			foreach (Vector3 p in pts) {
				float t = Vector3.Dot(p, l);
				if (t < min) min = t;
				if (t > max) max = t;
			}
		}

		// deepest contact with the mesh's triangles, each one-sided along its winding normal
		static bool MeshContact(Collider a, Vector3 oa, MeshCollider m, Vector3 ob, out Vector3 n, out float d) {
			n = Vector3.up;
			d = float.MinValue;
			bool found = false;
			Vector3[] v = m.wv;
			int[] t = m.tris;
			Vector3 mg = new Vector3(Margin, Margin, Margin), lo = a.bmin + oa - ob - mg, hi = a.bmax + oa - ob + mg;
			Vector3 c = a.wc + oa - ob;
			Vector3[] box = a.kind == Collider.Kind.Box ? a.Corners(oa - ob) : null;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 p0 = v[t[i]], p1 = v[t[i + 1]], p2 = v[t[i + 2]];
				if (Mathf.Max(p0.x, Mathf.Max(p1.x, p2.x)) < lo.x || Mathf.Min(p0.x, Mathf.Min(p1.x, p2.x)) > hi.x
					|| Mathf.Max(p0.y, Mathf.Max(p1.y, p2.y)) < lo.y || Mathf.Min(p0.y, Mathf.Min(p1.y, p2.y)) > hi.y
					|| Mathf.Max(p0.z, Mathf.Max(p1.z, p2.z)) < lo.z || Mathf.Min(p0.z, Mathf.Min(p1.z, p2.z)) > hi.z)
					continue;
				Vector3 fn = Vector3.Cross(p1 - p0, p2 - p0);
				if (fn.sqrMagnitude < 1e-12f)
					continue;
				fn = m.flip ? -fn.normalized : fn.normalized;
				float s = Vector3.Dot(c - p0, fn), dd;
				Vector3 nn;
				if (box == null) {
					if (s < -a.wr)
						continue;
					Vector3 e = c - ClosestOnTriangle(c, p0, p1, p2);
					float l = e.magnitude;
					if (s >= 0f) {
						if (l >= a.wr + Margin)
							continue;
						nn = l > 1e-6f ? e / l : fn;
						dd = a.wr - l;
					} else {
						if (l > a.wr)
							continue;
						nn = fn;
						dd = a.wr - s;
					}
				} else {
					if (s < -a.Reach(fn))
						continue;
					if (!Sat(box, new[] { p0, p1, p2 }, Axes(a, new[] { fn, a.ax, a.ay, a.az }, new[] { p1 - p0, p2 - p1, p0 - p2 }), out nn, out dd))
						continue;
				}
				if (dd > d) {
					d = dd;
					n = nn;
					found = true;
				}
			}
			return found;
		}

		static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0f && d2 <= 0f)
				return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0f && d4 <= d3)
				return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0f && d1 >= 0f && d3 <= 0f)
				return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0f && d5 <= d6)
				return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0f && d2 >= 0f && d6 <= 0f)
				return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f)
				return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float k = 1f / (va + vb + vc);
			return a + ab * (vb * k) + ac * (vc * k);
		}
	}
}
