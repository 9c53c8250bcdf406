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
        return TriangulateXY.Area(TriangulateXY.Coordinates(points, 2), TriangulateXY.Coordinates(points, 0));
    }

    public static int[] Points(Vector3[] points)
    {
        return TriangulateXY.Points(TriangulateXY.Coordinates(points, 2), TriangulateXY.Coordinates(points, 0));
    }
}
