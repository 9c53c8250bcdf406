/*
 * Turns point lists into mesh GameObjects. DrawPolygon fills an outline lying in the horizontal XZ
 * plane or the vertical XY plane, and CreateQuad stands a rectangle of a given height on a
 * segment. Each object is placed at its shape's centre and its vertices are stored relative to it,
 * so moving the object moves the shape. UVs come straight from world coordinates, so texture scale
 * follows world size rather than the shape's extent. Every normal is set to up, and polygon
 * triangulation comes from TriangulateXY and TriangulateXZ.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class DrawMesh
{

    public DrawMesh()
    { }

    #region 绘制topology的面

    /// <summary>
    /// Order matters: the winding is fixed first, then the object is moved to the centre, and only
    /// then is the mesh built, because GetMeshVertices subtracts the object's current position.
    /// </summary>
    public GameObject DrawPolygon(List<Vector3> listPosition, DrawOrder order, DrawAxial axial, Material mate)
    {
        GameObject go = new GameObject();
        // The returned list is the caller's own list, possibly reversed in place.
        List<Vector3> list = LockOrder(listPosition, order, axial);
        go.transform.position = GetBoundCenter(list, axial);
        MeshRenderer meshRender = go.AddComponent<MeshRenderer>();
        go.AddComponent<MeshFilter>().mesh = CreateMesh(list, axial, go);
        meshRender.material = mate;
        return go;
    }

    /// <summary>
    /// 创建一个网格
    /// </summary>
    /// <returns></returns>
    private Mesh CreateMesh(List<Vector3> listPos, DrawAxial axial, GameObject go)
    {
        Mesh mesh = new Mesh();
        mesh.name = "vPlan";
        // All normals point up, even on faces wound to look down; callers such as CreatorCeiling
        // overwrite them where that matters.
        Vector3[] normals = new Vector3[listPos.Count];
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = Vector3.up;
        }
        // UVs use world x,y for vertical faces and x,z for level ones; for example, a floor point
        // (2, 0, 3) gets UV (2, 3).
        Vector2[] uvs = axial == DrawAxial.VERTICAL ? GetMeshUVXY(listPos) : GetMeshUVXZ(listPos);
        Vector3[] vertices = GetMeshVertices(go, listPos);

        mesh.vertices = vertices;
        mesh.triangles = axial == DrawAxial.VERTICAL ? TriangulateXY.Points(vertices) : TriangulateXZ.Points(vertices);

        mesh.uv = uvs;


        mesh.normals = normals;
        return mesh;
    }


    /// <summary>
    /// Builds a throwaway mesh on an object at the origin, where local and world coordinates match,
    /// and returns its renderer's world-space bounds centre.
    /// </summary>
    private Vector3 GetBoundCenter(List<Vector3> listPos, DrawAxial axial)
    {
        GameObject go = new GameObject();
        MeshRenderer meshRender = go.AddComponent<MeshRenderer>();
        Vector3 center;
        go.AddComponent<MeshFilter>().mesh = CreateMesh(listPos, axial, go);
        center = meshRender.bounds.center;
        // Destroy is deferred to the end of the frame, so the temporary object exists until then.
        // Its mesh is not part of it and is destroyed too.
        GameObject.Destroy(go.GetComponent<MeshFilter>().sharedMesh);
        GameObject.Destroy(go);
        return center;
    }

    /// <summary>
    /// An area below zero is taken as clockwise. Up wants the non-clockwise order and Down the
    /// clockwise one, so the same outline drawn both ways gives two opposite faces. Reverse works
    /// on the passed list itself, not on a copy.
    /// </summary>
    private List<Vector3> LockOrder(List<Vector3> listPosition, DrawOrder order, DrawAxial axial)
    {

        List<Vector3> list = listPosition;

        bool isClockwise = axial == DrawAxial.VERTICAL ? TriangulateXY.Area(list.ToArray()) < 0 : TriangulateXZ.Area(list.ToArray()) < 0;
        if (order == DrawOrder.Up)
        {
            if (isClockwise)
            {
                list.Reverse();
            }
        }
        else
        {
            if (!isClockwise)
            {
                list.Reverse();
            }
        }

        return list;
    }
    #endregion

    /// <summary>
    /// 创建一个矩形
    /// </summary>
    /// <param name="startPos">起始坐标<</param>
    /// <param name="endPos">结束坐标</param>
    /// <param name="m_high">高度</param>
    /// <returns></returns>
    public GameObject CreateQuad(Vector3 startPos, Vector3 endPos, float m_high, Material mate)
    {
        GameObject go = new GameObject();
        Vector3[] vertices = new Vector3[4];
        Vector3[] normals = new Vector3[4];
        // The vertices run bottom and top at the start point, then top and bottom at the end
        // point. For example, start (0,0,0), end (4,0,0) and height 3 give (0,0,0), (0,3,0),
        // (4,3,0) and (4,0,0). The winding follows the start-to-end direction, so swapping the two
        // points flips the visible side.
        vertices[0] = new Vector3(startPos.x, startPos.y, startPos.z);
        vertices[1] = new Vector3(startPos.x, m_high + startPos.y, startPos.z);
        vertices[2] = new Vector3(endPos.x, m_high + endPos.y, endPos.z);
        vertices[3] = new Vector3(endPos.x, endPos.y, endPos.z);

        // Every normal is set to up.
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = Vector3.up;
        }

        int[] tris = new int[] {
                0,1,2,
                0,2,3,
            };
        // The object sits at the quad's centre and the vertices are shifted to be relative to it;
        // the UVs below still use the unshifted world points.
        Vector3 boundCenter = PositionHelp.GetQuadCenter(vertices);
        go.transform.position = boundCenter;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] -= boundCenter;
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = tris;
        mesh.uv = GetMeshUV(startPos, endPos, m_high);
        mesh.normals = normals;
        mesh.name = "pplan";

        MeshRenderer meshrender = go.AddComponent<MeshRenderer>();
        meshrender.material = mate;
        MeshFilter meshFilter = go.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;

        return go;
    }



    private Vector2[] GetMeshUVXZ(List<Vector3> _Points)
    {
        Vector2[] _UV = new Vector2[_Points.Count];
        for (int k = 0; k < _UV.Length; k++)
        {
            _UV[k].x = _Points[k].x;
            _UV[k].y = _Points[k].z;
        }
        return _UV;
    }

    private Vector2[] GetMeshUVXY(List<Vector3> _Points)
    {
        Vector2[] _UV = new Vector2[_Points.Count];
        for (int k = 0; k < _UV.Length; k++)
        {
            _UV[k].x = _Points[k].x;
            _UV[k].y = _Points[k].y;
        }
        return _UV;
    }

    /// <summary>
    /// 根据起始和结束坐标获取相应UV坐标
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="m_high"></param>
    private Vector2[] GetMeshUV(Vector3 startPos, Vector3 endPos, float m_high)
    {
        Vector2[] _UV = new Vector2[4];
        // The horizontal axis along which the segment runs further supplies u, and height supplies
        // v. For example, start (0,0,0) and end (4,0,1) use x because 4 > 1, giving (0,0), (0,3),
        // (4,3) and (4,0) for height 3; equal spans use z.
        if (Mathf.Abs(startPos.x - endPos.x) > Mathf.Abs(startPos.z - endPos.z))
        {
            _UV[0] = new Vector2(startPos.x, startPos.y);
            _UV[1] = new Vector2(startPos.x, m_high + startPos.y);
            _UV[2] = new Vector2(endPos.x, m_high + endPos.y);
            _UV[3] = new Vector2(endPos.x, endPos.y);
        }
        else
        {
            _UV[0] = new Vector2(startPos.z, startPos.y);
            _UV[1] = new Vector2(startPos.z, m_high + startPos.y);
            _UV[2] = new Vector2(endPos.z, m_high + endPos.y);
            _UV[3] = new Vector2(endPos.z, endPos.y);
        }
        return _UV;
    }
    
    /// <summary>
    /// 获取顶点坐标
    /// </summary>
    private Vector3[] GetMeshVertices(GameObject go, List<Vector3> _Points)
    {
        // Makes the points relative to the object, which DrawPolygon has already placed at the
        // centre.
        Vector3[] _MeshVertex = new Vector3[_Points.Count];
        for (int j = 0; j < _MeshVertex.Length; j++)
        {
            _MeshVertex[j] = _Points[j] - go.transform.position;
        }
        return _MeshVertex;
    }
    /// <summary>
    /// 创建三角形
    /// </summary>
    /// <returns></returns>
    private int[] GetMeshTriangles(Vector3[] _MeshVertexs, DrawOrder order)
    {
        int[] _MeshTriangle = new int[(_MeshVertexs.Length - 2) * 3];
        int num = _MeshVertexs.Length / 2 - 1;
        int len = _MeshVertexs.Length - 1;
        int value = 0;
        //判断顶面还是地板
        if (order == DrawOrder.Down)
        {
            for (int k = 0; k < num; k++)
            {
                _MeshTriangle[value++] = k;
                _MeshTriangle[value++] = len - k;
                _MeshTriangle[value++] = len - k - 1;
                _MeshTriangle[value++] = k;
                _MeshTriangle[value++] = len - k - 1;
                _MeshTriangle[value++] = k + 1;
            }
        }
        else
        {
            for (int k = 0; k < num; k++)
            {
                _MeshTriangle[value++] = k;
                _MeshTriangle[value++] = len - k - 1;
                _MeshTriangle[value++] = len - k;
                _MeshTriangle[value++] = k;
                _MeshTriangle[value++] = k + 1;
                _MeshTriangle[value++] = len - k - 1;
            }
        }
        return _MeshTriangle;
    }


}
