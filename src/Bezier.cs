/*
 * Evaluates a cubic Bezier curve in polynomial form, A·t³ + B·t² + C·t + start, where the start
 * tangent is an offset from the start point and the end tangent is an offset from the end point.
 * An instance caches per-axis coefficients, which RefreshConstants recomputes on construction and
 * whenever a point property is set. The static overloads recompute the coefficients on every call,
 * for Vector3, Vector2 and single floats.
 */
using System;
using UnityEngine;

[Serializable]
public class Bezier
{
    
    /// <summary>
    /// Assigning p0–p3 directly skips RefreshConstants, so call it afterwards or GetPointAtTime
    /// keeps using the old coefficients.
    /// </summary>
    [SerializeField]
    public Vector3 p0;
    [SerializeField]
    public Vector3 p1;
    [SerializeField]
    public Vector3 p2;
    [SerializeField]
    public Vector3 p3;

    public float ti;

    /// <summary>
    /// Per-axis coefficients are not serialized and are valid only after RefreshConstants has run.
    /// </summary>
    private float Ax;
    private float Ay;
    private float Az;
    private float Bx;
    private float By;
    private float Bz;
    private float Cx;
    private float Cy;
    private float Cz;

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        p0 = v0;
        p1 = v1;
        p2 = v2;
        p3 = v3;

        RefreshConstants();
    }

    public Vector3 Start
    {
        get { return p0; }
        set
        {
            p0 = value;
            RefreshConstants();
        }
    }

    public Vector3 StartTangent
    {
        get { return p1; }
        set
        {
            p1 = value;
            RefreshConstants();
        }
    }

    public Vector3 EndTangent
    {
        get { return p2; }
        set
        {
            p2 = value;
            RefreshConstants();
        }
    }

    public Vector3 End
    {
        get { return p3; }
        set
        {
            p3 = value;
            RefreshConstants();
        }
    }

    /// <summary>
    /// At t = 0 this gives p0 and at t = 1 it gives p3; a t outside 0..1 extrapolates along the
    /// same cubic.
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        var l_t2 = t*t;
        var l_t3 = t*t*t;
        var result_x = Ax*l_t3 + Bx*l_t2 + Cx*t + p0.x;
        var result_y = Ay*l_t3 + By*l_t2 + Cy*t + p0.y;
        var result_z = Az*l_t3 + Bz*l_t2 + Cz*t + p0.z;

        return new Vector3(result_x, result_y, result_z);
    }

    /// <summary>
    /// C is three times the start offset, B follows from the second control point p3 + p2, and A
    /// makes A + B + C + p0 equal p3. On one axis, start 0, tangent 1, end 10 and end tangent -1
    /// give C 3, B 21 and A -14, so t 0.5 yields 5.
    /// </summary>
    public void RefreshConstants()
    {
        Cx = 3*p1.x;
        Bx = 3*(p3.x + p2.x - (p0.x + p1.x)) - Cx;
        Ax = p3.x - p0.x - Cx - Bx;

        Cy = 3*p1.y;
        By = 3*(p3.y + p2.y - (p0.y + p1.y)) - Cy;
        Ay = p3.y - p0.y - Cy - By;

        Cz = 3*p1.z;
        Bz = 3*(p3.z + p2.z - (p0.z + p1.z)) - Cz;
        Az = p3.z - p0.z - Cz - Bz;
    }

    /// <summary>
    /// Uses the same formula but rebuilds the coefficients each call; end comes before endTangent
    /// in the parameters, and the point is written into result.
    /// </summary>
    public static void GetPointAt(ref Vector3 result, ref Vector3 start, ref Vector3 startTangent,
        ref Vector3 end, ref Vector3 endTangent, float t = 0)
    {
        var p0 = start;
        var p1 = startTangent;
        var p2 = endTangent;
        var p3 = end;

        var Cx = 3*p1.x;
        var Bx = 3*(p3.x + p2.x - (p0.x + p1.x)) - Cx;
        var Ax = p3.x - p0.x - Cx - Bx;

        var Cy = 3*p1.y;
        var By = 3*(p3.y + p2.y - (p0.y + p1.y)) - Cy;
        var Ay = p3.y - p0.y - Cy - By;

        var Cz = 3*p1.z;
        var Bz = 3*(p3.z + p2.z - (p0.z + p1.z)) - Cz;
        var Az = p3.z - p0.z - Cz - Bz;

        var l_t2 = t*t;
        var l_t3 = t*t*t;
        result.x = Ax*l_t3 + Bx*l_t2 + Cx*t + p0.x;
        result.y = Ay*l_t3 + By*l_t2 + Cy*t + p0.y;
        result.z = Az*l_t3 + Bz*l_t2 + Cz*t + p0.z;
    }

    /// <summary>
    /// Two-dimensional version that writes into result.
    /// </summary>
    public static void GetAt(ref Vector2 result, ref Vector2 start, ref Vector2 startTangent,
        ref Vector2 end, ref Vector2 endTangent, float t = 0)
    {
        var Cx = 3*startTangent.x;
        var Bx = 3*(end.x + endTangent.x - (start.x + startTangent.x)) - Cx;
        var Ax = end.x - start.x - Cx - Bx;

        var Cy = 3*startTangent.y;
        var By = 3*(end.y + endTangent.y - (start.y + startTangent.y)) - Cy;
        var Ay = end.y - start.y - Cy - By;

        var l_t2 = t*t;
        var l_t3 = t*t*t;
        result.x = Ax*l_t3 + Bx*l_t2 + Cx*t + start.x;
        result.y = Ay*l_t3 + By*l_t2 + Cy*t + start.y;
    }

    /// <summary>
    /// Scalar version that returns the value.
    /// </summary>
    public static float GetAt(float start, float startTangent,
        float end, float endTangent, float t = 0)
    {
        var Cx = 3*startTangent;
        var Bx = 3*(end + endTangent - (start + startTangent)) - Cx;
        var Ax = end - start - Cx - Bx;

        var l_t2 = t*t;
        var l_t3 = t*t*t;
        return Ax*l_t3 + Bx*l_t2 + Cx*t + start;
    }
}
