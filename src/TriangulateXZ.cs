using UnityEngine;

/// <summary>
/// Polygons in the XZ plane (y is ignored). Area is signed: positive when the outline turns
/// counter-clockwise about +Y in Unity's sense (from +z towards +x; half the sum of
/// Cross(p[i], p[i+1]).y), which is also the side its triangles then face (+Y, up). Points keeps
/// the polygon's winding, as TriangulateXY does.
/// </summary>
public static class TriangulateXZ
{
    public static float Area(Vector3[] points)
    {
        float[] u = new float[points.Length];
        float[] v = new float[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            u[i] = points[i].z;
            v[i] = points[i].x;
        }
        return TriangulateXY.Area(u, v);
    }

    public static int[] Points(Vector3[] points)
    {
        float[] u = new float[points.Length];
        float[] v = new float[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            u[i] = points[i].z;
            v[i] = points[i].x;
        }
        return TriangulateXY.Points(u, v);
    }
}
