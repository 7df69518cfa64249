// Plain stand-in of NGUI 2.x layout: UIGrid (cells of fixed size) and UITable (rows by the size of their widgets).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() {
		Reposition();
	}

	// active children one after another, a cell apart, in a row or a column
	public void Reposition() {
		Transform t = transform;
		int i = 0;
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (!child.gameObject.active) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	void Start() {
		Reposition();
	}

	// active children top-down (in columns when set), each placed by the box of its widgets
	public void Reposition() {
		Transform t = transform;
		var kids = new List<Transform>();
		var boxes = new List<Vector4>();
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (!child.gameObject.active) continue;
			kids.Add(child);
			boxes.Add(Box(child));
		}
		int cols = columns > 0 ? columns : 1;
		int rows = (kids.Count + cols - 1) / cols;
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < kids.Count; i++) {
			Vector4 b = boxes[i];
			colWidth[i % cols] = Math.Max(colWidth[i % cols], b.z - b.x);
			rowHeight[i / cols] = Math.Max(rowHeight[i / cols], b.w - b.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++) {
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < kids.Count; c++) {
				int i = r * cols + c;
				Vector4 b = boxes[i];
				float z = kids[i].localPosition.z;
				kids[i].localPosition = new Vector3(x + padding.x - b.x, y - padding.y - b.w, z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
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
