/*
 * Static geometry helpers: moving a pivot to its renderers' bounds centre, averaging and shifting
 * points, setting layers recursively, testing a point against an XY polygon, moving y into z, and
 * taking a quad's normal.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionHelp {
    /// <summary>
    /// 设置变换中心为几何中心
    /// </summary>
    /// <param name="target"></param>
    public static void SetCentral(Transform target)
    {
        Transform tran = target;
        Vector3 oldPos = tran.position;
        Quaternion oldRot = tran.rotation;
        Vector3 oldScl = tran.localScale;
        //重设位置，旋转角度
        tran.position = Vector3.zero;
        tran.rotation = Quaternion.Euler(Vector3.zero);
        tran.localScale = Vector3.one;

        // The averaged centre only seeds the box; Encapsulate grows it over every renderer and
        // only its centre is used. At least one Renderer under target is needed.
        Vector3 centPoint = Vector3.zero;
        Renderer[] renders = tran.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renders)
        {
            centPoint += r.bounds.center;
        }

        //获取中心点
        centPoint /= tran.GetComponentsInChildren<Renderer>().Length;
        Bounds b = new Bounds(centPoint, Vector3.zero);
        //获取包围盒  
        foreach (Renderer r in renders)
        {
            b.Encapsulate(r.bounds);
        }

        //恢复母物体   
        tran.position = oldPos;
        tran.rotation = oldRot;
        tran.localScale = oldScl;

        //设置子物体相对于父物体的偏移量  
        // The centre was measured with the parent reset, so it is in the parent's own frame.
        foreach (Transform t in tran)
        {
            // Only direct children shift: with centre (1,0,0) a child at (3,0,0) moves to (2,0,0),
            // and the parent then moves to where its local (1,0,0) was, so children keep their
            // world positions.
            t.localPosition = t.localPosition - b.center;
        }

        //设置模型中心为几何中心  
        tran.transform.position = tran.TransformPoint(b.center);
    }
    /// <summary>
    /// 获取四边形中心
    /// </summary>
    /// <param name="pointList"></param>
    /// <returns></returns>
    public static Vector3 GetQuadCenter(Vector3[] pointList)
    {
        Vector3 center = Vector3.zero;
        foreach(Vector3 point in pointList)
        {
            center += point;
        }
        return center / pointList.Length;
    }
    /// <summary>
    /// 平移点
    /// </summary>
    /// <param name="pointArray"></param>
    /// <param name="center"></param>
    /// <returns></returns>
    public static List<Vector3> TranslationalPoint(List<Vector3> pointArray, Vector3 center)
    {
        // Shifts the set so its mean lands on center, in a new list: (0,0) and (2,0) with center
        // (5,5) become (4,5) and (6,5).
        Vector3 cent = Vector3.zero;
        List<Vector3> offsetVector = new List<Vector3>();
        foreach (Vector3 point in pointArray)
        {
            cent += point;
        }
        cent /= pointArray.Count;

        for (int i = 0;i < pointArray.Count;i++)
        {
            offsetVector.Add(pointArray[i] - cent + center);
        }

        return offsetVector;
    }



    Vector3 GetPolygonCenter(Vector3[] point)
    {
        return Vector3.zero;
    }
    /// <summary>
    /// 添加图层
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="layer"></param>
    public static void AddLayerAll(Transform parent, int layer)
    {
        // The result includes parent itself; inactive children are left out because
        // includeInactive is not passed.
        Transform[] trans = parent.GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            tran.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Crossing-number test on x and y only: result starts true and flips at each edge crossing
    /// left of the point, so it is true when the point is outside.
    /// </summary>
    public static bool OutPolygonXY(Vector3[] pointList, Vector3 point)
    {
        int j = pointList.Length - 1;
        bool result = true;
        float x = point.x;
        float y = point.y;

        for (int i = 0; i < pointList.Length; i++)
        {
            // The half-open y test makes a vertex on the ray count for only one of its two edges.
            if (pointList[i].y < y && pointList[j].y >= y || pointList[j].y < y && pointList[i].y >= y)
            {
                if(pointList[i].x <= x || pointList[j].x <= x)
                {
                    result ^= (pointList[i].x + (y - pointList[i].y) / (pointList[j].y - pointList[i].y) * (pointList[j].x - pointList[i].x)) < x;
                }
            }
            j = i;
        }
        return result;
    }

    public static List<Vector3> YToZ(List<Vector3> list)
    {
        List<Vector3> yToZ = new List<Vector3>();
        for(int i = 0; i < list.Count; i++)
        {
            Vector3 point = new Vector3(list[i].x, 0, list[i].y);
            yToZ.Add(point);
        }
        return yToZ;
    }

    public static Vector3 GetNormal(Vector3[] point)
    {
        Vector3 normal = Vector3.zero;
        if(point.Length > 3)
        {
            // Unnormalised cross of the edges from point 0 to points 1 and 3: (1,0,0) and (0,0,1)
            // give (0,-1,0); fewer than four points give zero.
            return Vector3.Cross(point[1] - point[0], point[3] - point[0]);
        }
        return normal;
    }
}
