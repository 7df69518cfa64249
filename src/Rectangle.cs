/*
 * Builds a quad in the attached MeshFilter from rectangle's bounds, on Awake and again from the
 * Generate context menu item.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[AddComponentMenu("AroundTheWorld/Rectangle")]
public class Rectangle : MonoBehaviour
{
	public Rect rectangle;

	void Awake()
	{
		Stone.GeometryUtil.CreateQuad(GetComponent<MeshFilter>(), rectangle.xMin, rectangle.xMax, rectangle.yMin, rectangle.yMax, 0, 0, 1, 1);
	}

	[ContextMenu("Generate")]
	void SetBackground()
	{
		Stone.GeometryUtil.CreateQuad(GetComponent<MeshFilter>(), rectangle.xMin, rectangle.xMax, rectangle.yMin, rectangle.yMax, 0, 0, 1, 1);
	}
	
	
}
