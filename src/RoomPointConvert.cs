/*
 * Turns a closed outline of corners, read from x and y, into wall quads in the XZ plane: each edge
 * is offset to both sides as two parallel lines, and each wall's corners are where its lines meet
 * the matching lines of the previous and next walls. The four points run side 0 next, side 0
 * previous, side 1 previous, side 1 next.
 */
using UnityEngine;
using CS.BRATALIN.Draw;
using System.Collections.Generic;

public class RoomPointConvert  {
    public List<List<Vector3>> PointToWallPoint(List<Vector3> point, float wallWith)
    {
        return lineToWallPointList(PointToLineList(point, wallWith));
    }
    public List<Vector3> GetInsidePoint(List<List<Vector3>> point)
    {
        List<Vector3> vectorList = new List<Vector3>();
        for (int i = 0; i < point.Count; i++)
        {
            // Index 0 is the side-0 corner shared with the next wall; GetOutsidePoint takes index
            // 2, the side-1 corner shared with the previous wall.
            vectorList.Add(point[i][0]);
        }
        return vectorList;
    }

    public List<Vector3> GetOutsidePoint(List<List<Vector3>> point)
    {
        List<Vector3> vectorList = new List<Vector3>();
        for (int i = 0; i < point.Count; i++)
        {
            vectorList.Add(point[i][2]);
        }
        return vectorList;
    }

    private List<Vector3> LineToWall(Vector3 pointA, Vector3 pointB, float wallWith)
    {
        List<Vector3> points = new List<Vector3>();
        float length = Vector3.Distance(pointA, pointB);
        // Direction scaled to wallWith; swapping and negating gives the perpendicular, so each
        // side sits wallWith from the centre line. A(0,0) to B(4,0) with 0.1 gives (0,0.1),
        // (0,-0.1), (4,-0.1), (4,0.1). Consecutive points must differ or length is zero.
        float lengthMoveX = wallWith * (pointB.x - pointA.x) / length;
        float lengthMoveY = wallWith * (pointB.y - pointA.y) / length;

        points.Add(new Vector3(pointA.x - lengthMoveY, pointA.y + lengthMoveX,0f));
        points.Add(new Vector3(pointA.x + lengthMoveY, pointA.y - lengthMoveX,0f));
        points.Add(new Vector3(pointB.x + lengthMoveY, pointB.y - lengthMoveX,0f));
        points.Add(new Vector3(pointB.x - lengthMoveY, pointB.y + lengthMoveX,0f));
        points = PositionHelp.YToZ(points);
        return points;
    }

    private List<Line[]> PointToLineList(List<Vector3> pointList, float wallWith)
    {
        List<Line[]> list = new List<Line[]>();
        int nextPoint = 0;
        for (int i = 0; i < pointList.Count; i++)
        {
            // The post-increment picks index i+1, wrapping the last corner back to 0 to close the
            // outline.
            List<Vector3> points = LineToWall(pointList[i],
                pointList[nextPoint++ >= pointList.Count - 1 ? 0 : nextPoint]
                , wallWith);
            Line[] item = new Line[2];
            item[0] = new Line();
            item[0].originV3 = points[0];
            item[0].terminalV3 = points[3];
            item[1] = new Line();
            item[1].originV3 = points[1];
            item[1].terminalV3 = points[2];
            list.Add(item);
        }
        return list;
    }

    private List<List<Vector3>> lineToWallPointList(List<Line[]> lineList)
    {
        List<List<Vector3>> posList = new List<List<Vector3>>();
        int lastNum = lineList.Count - 2;
        int currentNum = 0;
        for (int i = 0; i < lineList.Count; i++)
        {
            // Post-increment compares the old index and then keeps the incremented one, so lastNum
            // is i-1 and currentNum is i+1, both wrapping: lastNum starts at Count-2 and becomes
            // Count-1 for i = 0.
            lastNum = lastNum++ >= lineList.Count - 1 ? 0 : lastNum;
            currentNum = currentNum++ >= lineList.Count - 1 ? 0 : currentNum;
            List<Vector3> points = new List<Vector3>();
            points.Add(GetCrosspoint(lineList[i][0],
                lineList[currentNum][0]));
            points.Add(GetCrosspoint(lineList[i][0],
                lineList[lastNum][0]));
            points.Add(GetCrosspoint(lineList[i][1],
                lineList[lastNum][1]));
            points.Add(GetCrosspoint(lineList[i][1],
                lineList[currentNum][1]));
            posList.Add(points);
        }
        return posList;
    }

    private Vector3 GetCrosspoint(Line lineA, Line lineB)
    {
        return LineAndPoint.GetPoint(lineA.originV3, lineA.terminalV3, lineB.originV3, lineB.terminalV3);
    }
}
