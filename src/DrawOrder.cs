/// <summary>
/// Side a polygon from DrawMesh.DrawPolygon faces: Up faces +Y (LEVEL) or +Z (VERTICAL), Down the
/// other way.
/// </summary>
public enum DrawOrder
{
    Up,
    Down
}

/// <summary>
/// Plane of a polygon: LEVEL is the XZ plane, VERTICAL the XY plane.
/// </summary>
public enum DrawAxial
{
    LEVEL,
    VERTICAL
}
