// Plain stand-in of Unity's Transform: the parent/child hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get { return (object)parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return (object)parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return (object)parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		/// <summary>
		/// In this stub, up can only be set and forward can only be read, whereas Unity's Transform
		/// lets both be read and set.
		/// </summary>
		public Vector3 up { set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return (object)parentT == null ? v : parentT.TransformPoint(v);
		}

		/// <summary>
		/// Private in this stub, unlike Unity's public InverseTransformPoint.
		/// </summary>
		Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = (object)parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			Vector3 s = localScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space relativeTo) {
			if (relativeTo == Space.Self) Rotate(new Vector3(x, y, z));
			else rotation = Quaternion.Euler(x, y, z) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// obsolete Unity 3 call: angle in radians, axis in local space
		public void RotateAroundLocal(Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		// the world position, rotation and scale stay as they were
		public Transform parent {
			get { return parentT; }
			set {
				if (ReferenceEquals(value, parentT)) return;
				for (Transform t = value; (object)t != null; t = t.parentT) {
					if (ReferenceEquals(t, this)) {
						Debug.LogError("Can't parent a transform to one of its own children", this);
						return;
					}
				}
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				if ((object)parentT != null) parentT.children.Remove(this);
				parentT = value;
				if ((object)value != null) value.children.Add(this);
				position = wp;
				rotation = wr;
				Vector3 ps = (object)value == null ? Vector3.one : value.lossyScale, ls = localScale;
				localScale = new Vector3(ps.x != 0f ? ws.x / ps.x : ls.x, ps.y != 0f ? ws.y / ps.y : ls.y, ps.z != 0f ? ws.z / ps.z : ls.z);
				bool template = (object)value != null ? value.go.isTemplate : go.isTemplate;
				if (template != go.isTemplate) Host.SetTemplate(go, template);
				else if (!template) Host.RefreshTree(go);
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while ((object)t.parentT != null) t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name) {
			if (name == null) return null;
			Transform cur = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in cur.children) {
					if (!c.destroyed && c.go.name == part) {
						next = c;
						break;
					}
				}
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
