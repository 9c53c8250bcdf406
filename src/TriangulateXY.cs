using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Polygons in the XY plane (z is ignored). Area is signed: positive when the outline turns
/// counter-clockwise about +Z (from +x towards +y), which is also the side its triangles then face
/// (+Z). Points cuts the polygon into triangles by ear clipping, each triangle keeping the
/// polygon's winding; concave outlines work, self-crossing ones give some cover but not an exact one.
/// </summary>
public static class TriangulateXY
{
    public static float Area(Vector3[] points)
    {
        return Area(Coordinates(points, 0), Coordinates(points, 1));
    }

    public static int[] Points(Vector3[] points)
    {
        return Points(Coordinates(points, 0), Coordinates(points, 1));
    }

    // One coordinate of every point: 0 x, 1 y, 2 z.
    internal static float[] Coordinates(Vector3[] points, int axis)
    {
        float[] c = new float[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            c[i] = axis == 0 ? points[i].x : axis == 1 ? points[i].y : points[i].z;
        }
        return c;
    }

    // Shoelace area in the (u, v) plane, positive when u turns towards v.
    internal static float Area(float[] u, float[] v)
    {
        float area = 0;
        for (int i = 0; i < u.Length; i++)
        {
            int j = (i + 1) % u.Length;
            area += u[i] * v[j] - u[j] * v[i];
        }
        return area / 2;
    }

    internal static int[] Points(float[] u, float[] v)
    {
        List<int> triangles = new List<int>();
        if (u.Length < 3)
        {
            return triangles.ToArray();
        }
        float sign = Area(u, v) < 0 ? -1 : 1;
        List<int> left = new List<int>();
        for (int i = 0; i < u.Length; i++)
        {
            left.Add(i);
        }
        while (left.Count > 2)
        {
            int ear = -1;
            for (int k = 0; k < left.Count && ear < 0; k++)
            {
                int a = left[(k + left.Count - 1) % left.Count];
                int b = left[k];
                int c = left[(k + 1) % left.Count];
                if (sign * Turn(u, v, a, b, c) > 0 && !HasPointInside(u, v, left, a, b, c, sign))
                {
                    ear = k;
                }
            }
            bool straight = false;
            if (ear < 0)
            {
                // No clean ear: drop a straight corner (no triangle), else cut the first convex
                // corner anyway, else the first corner, so the loop always ends.
                for (int k = 0; k < left.Count && ear < 0; k++)
                {
                    if (Mathf.Abs(Turn(u, v, left[(k + left.Count - 1) % left.Count], left[k], left[(k + 1) % left.Count])) < 1e-6f)
                    {
                        ear = k;
                        straight = true;
                    }
                }
                for (int k = 0; k < left.Count && ear < 0; k++)
                {
                    if (sign * Turn(u, v, left[(k + left.Count - 1) % left.Count], left[k], left[(k + 1) % left.Count]) > 0)
                    {
                        ear = k;
                    }
                }
                if (ear < 0)
                {
                    ear = 0;
                }
            }
            if (!straight)
            {
                triangles.Add(left[(ear + left.Count - 1) % left.Count]);
                triangles.Add(left[ear]);
                triangles.Add(left[(ear + 1) % left.Count]);
            }
            left.RemoveAt(ear);
        }
        return triangles.ToArray();
    }

    // Positive when a, b, c turn from u towards v.
    static float Turn(float[] u, float[] v, int a, int b, int c)
    {
        return (u[b] - u[a]) * (v[c] - v[b]) - (v[b] - v[a]) * (u[c] - u[b]);
    }

    // Whether another remaining corner lies inside triangle a, b, c or on its edges.
    static bool HasPointInside(float[] u, float[] v, List<int> left, int a, int b, int c, float sign)
    {
        foreach (int p in left)
        {
            if (Same(u, v, p, a) || Same(u, v, p, b) || Same(u, v, p, c))
            {
                continue;
            }
            if (sign * Turn(u, v, a, b, p) >= 0 && sign * Turn(u, v, b, c, p) >= 0 && sign * Turn(u, v, c, a, p) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    static bool Same(float[] u, float[] v, int p, int q)
    {
        return u[p] == u[q] && v[p] == v[q];
    }
}
