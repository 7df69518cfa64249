// Plain stand-in of NGUI 2.x layout: UIGrid (a row of fixed cells) and UITable (a column of rows sized by their widgets).
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	void Start() {
		Reposition();
	}

	// active children one after another in a row, a cell apart
	public void Reposition() {
		Transform t = transform;
		int i = 0;
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (!child.gameObject.active) continue;
			child.localPosition = new Vector3(cellWidth * i, 0f, child.localPosition.z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour
{
	void Start() {
		Reposition();
	}

	// active children top-down, each placed below the last by the box of its widgets
	public void Reposition() {
		Transform t = transform;
		float y = 0f;
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (!child.gameObject.active) continue;
			Vector4 b = Box(child);
			child.localPosition = new Vector3(-b.x, y - b.w, child.localPosition.z);
			y -= b.w - b.y;
		}
	}

	// (xMin, yMin, xMax, yMax) of the child's widgets in table space, relative to the child's position
	Vector4 Box(Transform child) {
		Matrix4x4 toTable = transform.worldToLocalMatrix;
		Vector3 origin = child.localPosition;
		bool any = false;
		float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
		foreach (UIWidget w in child.gameObject.GetComponentsInChildren<UIWidget>()) {
			Vector2 s = w.relativeSize;
			for (int k = 0; k < 4; k++) {
				Vector3 corner = new Vector3((k & 1) == 0 ? -0.5f * s.x : 0.5f * s.x, (k & 2) == 0 ? -0.5f * s.y : 0.5f * s.y, 0f);
				Vector3 p = toTable.MultiplyPoint3x4(w.cachedTransform.TransformPoint(corner)) - origin;
				if (!any) {
					x0 = x1 = p.x;
					y0 = y1 = p.y;
					any = true;
				}
				x0 = Math.Min(x0, p.x);
				x1 = Math.Max(x1, p.x);
				y0 = Math.Min(y0, p.y);
				y1 = Math.Max(y1, p.y);
			}
		}
		return new Vector4(x0, y0, x1, y1);
	}
}
