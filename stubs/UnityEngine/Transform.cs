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
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return (object)parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return (object)parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return (object)parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
				return (object)parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localRot * Vector3.Scale(localScl, p) + localPos;
			return (object)parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = (object)parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRot) * (v - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			if (relativeTo == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// obsolete Unity 3 call: angle in radians, axis in local space
		public void RotateAroundLocal(Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (ReferenceEquals(newParent, parentT)) return;
			for (Transform t = newParent; (object)t != null; t = t.parentT) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Can't parent a transform to one of its own children", this);
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = newParent;
			if ((object)newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				if ((object)newParent == null) {
					localScl = ws;
				} else {
					Vector3 ps = newParent.lossyScale;
					localScl = new Vector3(ps.x != 0f ? ws.x / ps.x : localScl.x, ps.y != 0f ? ws.y / ps.y : localScl.y, ps.z != 0f ? ws.z / ps.z : localScl.z);
				}
			}
			bool template = (object)newParent != null ? newParent.go.isTemplate : go.isTemplate;
			if (template != go.isTemplate) Host.SetTemplate(go, template);
			else if (!template) Host.RefreshTree(go);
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
		public bool IsChildOf(Transform parent) {
			for (Transform t = this; (object)t != null; t = t.parentT)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}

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
