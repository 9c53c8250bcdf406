/*
 * Records a polyline of 2D points one at a time, storing each point and, from the second point on,
 * the segment joining it to the previous one, so segment i runs from point i to point i+1 until
 * Empty resets both lists. GetValidPoint and DynamicGetValidPoint look for a closed loop. They
 * first look for where the newest segment crosses an earlier one, and otherwise for where the
 * newest point lies on an earlier segment. They then walk the stored points backward to list the
 * loop's corners. AmendmentPoint and GetAlingnment snap or classify a cursor position against the
 * stored points and segments.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CS.BRATALIN.Draw
{
    public class DisposePoint
    {
        /// <summary>
        /// Every added point in order; point i is the start of segment i in lineList.
        /// </summary>
        private List<Vector2> svaePoint = new List<Vector2>();
        private List<Line> lineList = new List<Line>();
        /// <summary>
        /// The previous point used by AddLine. It is null before the first Add and after Empty, so
        /// the next point starts a new chain with no joining segment.
        /// </summary>
        private Vector2? lastPoint;
        private Line tempLine;

        public void Add(Vector2 point)
        {
           svaePoint.Add(point);
           tempLine = AddLine(point);
           if (tempLine != null)
           {
               lineList.Add(tempLine);
           }
        }

        public void Empty()
        {
            svaePoint.Clear();
            lineList.Clear();
            lastPoint = null;
        }


        public List<Vector3> GetValidPoint()
        {
            // Fewer than three segments always gives null.
            if(lineList.Count > 2)
            {
                // A real crossing takes priority; the on-segment test runs only when no crossing
                // is found.
                Line temp = MatchingNodical(lineList);
                if(temp == null)
                {
                    temp = MatchingLine(svaePoint,lineList);
                }
             
                if(temp != null)
                {
                    List<Vector2> point = GetPoint(svaePoint, temp);
                    if (point == null)//不会为空
                    {
                        Debug.LogError("正确匹配到相交点，但获取点时出错");
                    }
                    else
                    {
                        return V2ToV3(point);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 返回动态生成的点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public List<Vector3> DynamicGetValidPoint(Vector3 point)
        {
            // Works on copies, so the preview point never enters the stored chain. svaePoint must
            // hold at least one point, or indexing Count - 1 fails.
            List<Vector2> newSvaePoint = new List<Vector2>(this.svaePoint.ToArray());
            List<Line> newLineList = new List<Line>(this.lineList.ToArray());
            Line newCurrentLine = new Line();
            newCurrentLine.origin = newSvaePoint[newSvaePoint.Count - 1];
            // The conversion to Vector2 drops the given point's z.
            newCurrentLine.terminal = point;
           
            newLineList.Add(newCurrentLine);
            newSvaePoint.Add(point);
            // The count includes the preview segment, so two stored segments are enough here.
            if (newLineList.Count > 2)
            {
                Line temp = MatchingNodical(newLineList);
                if (temp == null)
                {
                    temp = MatchingLine(newSvaePoint, newLineList);
                }

                if (temp != null)
                {
                    List<Vector2> retPoint = GetPoint(newSvaePoint, temp);
                    if (retPoint == null)//不会为空
                    {
                        Debug.LogError("正确匹配到相交点，但获取点时出错");
                    }
                    else
                    {
                        return V2ToV3(retPoint);
                    }
                }
            }
            return null;
        }

        public Vector3 AmendmentPoint(Vector3 point,float distance)
        {
            // With at least two segments, vertex snapping is tried first and then segment
            // snapping; the first hit wins, and a Vector2 result converts back with z set to 0.
            if(lineList.Count > 1)
            {
                Vector2 v2Point = point;
                // The bound Count - 2 leaves out the two newest points, so only older corners can
                // attract the cursor.
                for (int i = 0; i < svaePoint.Count - 2; i++)
                {
                    if (Vector2.Distance(svaePoint[i], v2Point) <= distance)
                    {
                        return svaePoint[i];
                    }
                }

                // Scans from the segment before the newest one back to the first, so the most
                // recent segment within distance wins; the newest segment is never tested.
                for (int i = lineList.Count - 2; i > -1; i--)
                {
                    if ( LineAndPoint.GetMinDistance(lineList[i].origin, lineList[i].terminal, v2Point) <= distance)
                    {
                        return LineAndPoint.GetProjectivePoint(lineList[i].origin, lineList[i].terminal, v2Point);
                    }
                }
            }

            // Each axis snaps independently to any stored point closer than distance on that axis,
            // later points override earlier ones, and z is kept. With distance 0.1, points (0,0)
            // and (1,1) and input (0.05, 0.97, z), x becomes 0 at the first point and y becomes 1
            // at the second.
            for(int i=0;i< svaePoint.Count;i++)
            {
                if(Mathf.Abs( svaePoint[i].x - point.x) < distance)
                {
                    point.x = svaePoint[i].x;
                }
                if (Mathf.Abs(svaePoint[i].y - point.y) < distance)
                {
                    point.y = svaePoint[i].y;
                }
            }
            return point;
        }

        public Alignment GetAlingnment(Vector3 currentPosition)
        {
            bool X = false;
            bool Y = false;
            // The tolerance is fixed at 0.02. The x and y matches may come from different stored
            // points.
            for(int i=0;i< svaePoint.Count;i++)
            {
                if (Mathf.Abs(svaePoint[i].x - currentPosition.x) < 0.02f)
                {
                    X = true;
                }
                if (Mathf.Abs(svaePoint[i].y - currentPosition.y) < 0.02f)
                {
                    Y = true;
                }
            }

            if(X && Y)
            {
                return Alignment.all;
            }
            else if(X)
            {
                return Alignment.vertical;
            }
            else if (Y)
            {
                return Alignment.level;
            }
            else
            {
                return Alignment.no;
            }
        }
        
        /// <summary>
        /// 得到封闭图形点
        /// </summary>
        /// <param name="svaePoint"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        private List<Vector2> GetPoint(List<Vector2> svaePoint, Line line)
        {
            List<Vector2> point = new List<Vector2>();
            // Walks backward from the point before the newest until it reaches the line's origin,
            // then adds the closing point. With points A..E, where segment DE crosses AB at X, the
            // line is (B, X) and the result is D, C, B, X.
            for(int i=svaePoint.Count-2; i >= 0;i--)
            {
                point.Add(svaePoint[i]);
                if(svaePoint[i] == line.origin)
                {
                    point.Add(line.terminal);
                    return point;
                }
            }
            return null;
        }
        /// <summary>
        /// 拿最后一条线与线集合相交的最近的线相交
        /// </summary>
        /// <param name="lineList"></param>
        /// <returns></returns>
        private Line MatchingNodical(List<Line> lineList)
        {
            // The newest segment is tested against earlier ones from nearest to oldest, so the
            // most recent crossing wins. The returned line starts at the crossed segment's
            // terminal, a stored point that GetPoint can find, and ends at the crossing.
            Line current = lineList[lineList.Count - 1];
      
            for(int i =lineList.Count - 2;i > -1;i--)
            {
                Vector2? nodical = LineAndPoint.Nodical(current.origin, current.terminal, lineList[i].origin, lineList[i].terminal);
                if (nodical.HasValue)
                {
                    //返回从起始点到相交点的线
                    return new Line() { origin = lineList[i].terminal, terminal = nodical.Value };
                }
            }
            return null;
        }

        private Line MatchingLine(List<Vector2> svaePoint, List<Line> lineList)
        {
            // Same backward scan as MatchingNodical, but it checks whether the newest point lies
            // on an earlier segment, so the loop closes at that point itself.
            Vector2 point = svaePoint[svaePoint.Count - 1];
            for (int i = lineList.Count - 2; i > -1; i--)
            {
               if(LineAndPoint.Collineation(lineList[i].origin, lineList[i].terminal, point))
               {
                   return new Line() { origin = lineList[i].terminal, terminal = point };
               }
            }
            return null;
        }


        /// <summary>
        /// 添加线
        /// </summary>
        /// <param name="point"></param>
        private Line AddLine(Vector2 point)
        {
            // The first point of a chain only becomes lastPoint and yields no segment.
            if (lastPoint == null)
            {
                lastPoint = point;
                return null;
            }
            Line temp = new Line();
            temp.origin = lastPoint.Value;
            temp.terminal = point;
            lastPoint = point;
            return temp;
        }

        private List<Vector2> V3ToV2(List<Vector3> pointList)
        {
            List<Vector2> vector2 = new List<Vector2>();
            for (int i = 0; i < pointList.Count; i++)
            {
                // Implicit conversion drops z.
                vector2.Add(pointList[i]);
            }
            return vector2;
        }

        private List<Vector3> V2ToV3(List<Vector2> pointList)
        {
            List<Vector3> vector3 = new List<Vector3>();
            for (int i = 0; i < pointList.Count; i++)
            {
                // Implicit conversion sets z to 0.
                vector3.Add(pointList[i]);
            }
            return vector3;
        }
    }

    /// <summary>
    /// DisposePoint sets and reads only origin and terminal.
    /// </summary>
    public class Line
    {
        public Vector2 origin;
        public Vector3 originV3;
        public Vector2 terminal;
        public Vector3 terminalV3;
    }
}
