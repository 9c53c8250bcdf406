/*
 * Static 2D and 3D geometry helpers. They cover a strict intersection test for two segments, range
 * and collinearity tests for a point against a segment, projection onto and distance from a line,
 * a parametric intersection of two 3D lines, and a point at a given distance along a direction.
 * None keeps state; each works only on its arguments.
 */
using System;
using UnityEngine;

namespace CS.BRATALIN.Draw
{
    public class LineAndPoint
    {

        /// <summary>
        /// Returns the intersection of segments AB and CD, or null. C and D must lie strictly on
        /// opposite sides of AB, and A and B strictly on opposite sides of CD, so touching at an
        /// end point, collinear overlap and parallel segments all give null.
        /// </summary>
        public static Nullable<Vector2> Nodical(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 p = Vector2.zero;

            float s1_x, s1_y, s2_x, s2_y;
            s1_x = a.x - c.x; s1_y = a.y - c.y;
            s2_x = b.x - c.x; s2_y = b.y - c.y;

            float t1_x, t1_y, t2_x, t2_y;
            t1_x = a.x - d.x; t1_y = a.y - d.y;
            t2_x = b.x - d.x; t2_y = b.y - d.y;

            float temp1 = s1_x * s2_y - s1_y * s2_x;
            float temp2 = t1_x * t2_y - t1_y * t2_x;
            if (temp1 * temp2 >= 0)
            {
                return null;
            }

            float x1_x, x1_y, x2_x, x2_y;
            x1_x = c.x - a.x; x1_y = c.y - a.y;
            x2_x = d.x - a.x; x2_y = d.y - a.y;

            float temp3 = x1_x * x2_y - x1_y * x2_x;
            // temp4 equals the same signed area for B against CD, derived from the three areas
            // already computed instead of a fourth cross product.
            float temp4 = temp3 + temp1 - temp2;
            if (temp3 * temp4 >= 0)
            {
                return null;
            }

            // Worked case: A(0,0), B(2,0), C(1,-1) and D(1,1) give temp1 = -2, temp2 = 2, temp3 =
            // 2 and temp4 = -2, so tempU = 2 / 4 = 0.5 and the result is (1,0).
            float tempU = temp3 / (temp2 - temp1);
            float Ux = tempU * (b.x - a.x);
            float Uy = tempU * (b.y - a.y);

            p.x = a.x + Ux;
            p.y = a.y + Uy;

            return p;
        }

        /// <summary>
        /// 判断点是否在线上
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool Scope(Vector2 A, Vector2 B, Vector2 point)
        {
            bool inRange;
            // Only one axis is tested: x when the segment's x extent exceeds 0.0001, otherwise y,
            // so the other coordinate is never checked here.
            if (B.x - A.x > 0.0001f)
            {
                inRange = point.x >= A.x && point.x <= B.x;//在X轴上坐标
            }

            else if (A.x - B.x > 0.0001f)
            {
                inRange = point.x >= B.x && point.x <= A.x;//在X轴上坐标
            }

            else if (B.y - A.y > 0.0001f)
            {
                inRange = point.y >= A.y && point.y <= B.y;//在Y轴上坐标
            }

            else
            {
                inRange = point.y >= B.y && point.y <= A.y;//在Y轴上坐标
            }

            // A degenerate segment only logs an error; the y-range result is still returned.
            if (A == B)
            {
                Debug.LogError("这是一个点 不是一条线");
            }
            return inRange;

        }

        /// <summary>
        /// 判断点是否在线上
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool Collineation(Vector2 point1, Vector2 point2, Vector2 point)
        {

            // The cross product equals the segment length times the point's distance from the
            // line, so the 0.01 tolerance tightens for long segments. On a length-10 segment the
            // point must lie within 0.001 of the line, and Scope then checks the segment's x (or
            // y) span.
            return Mathf.Abs((point.x - point1.x) * (point1.y - point2.y) - (point1.x - point2.x) * (point.y - point1.y)) < 0.01f && Scope(point1, point2, point);
        }

        /// <summary>
        /// 计算到直线上的最短距离
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point"></param>
        public static float GetMinDistance(Vector2 point1,Vector2 point2,Vector2 point)
        {

            // The projection is onto the infinite line, so for points beyond the ends this is the
            // distance to the extended line, not to the nearest end point.
            return Vector2.Distance(point, GetProjectivePoint(point1, point2, point));
        }

        /// <summary>
        /// 计算投影点
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector2 GetProjectivePoint(Vector2 point1, Vector2 point2, Vector2 point)
        {
            if (point1.x == point2.x)
            {
                return new Vector2(point1.x, point.y);
            }


            Vector2 crosspoint = new Vector2();
            float k = (point2.y - point1.y) / (point2.x - point1.x);
            if (k == 0)//水平线
            {
                crosspoint.x = point.x;
                crosspoint.y = point1.y;
            }
            else
            {
                // Solves the line through point1 with slope k against the perpendicular through
                // point with slope -1/k. For the line through (0,0) and (1,1) and the point (2,0),
                // k = 1 gives x = 2 / 2 = 1 and y = 1.
                crosspoint.x = (k * point1.x + point.x / k + point.y - point1.y) / (1 / k + k);
                crosspoint.y = -1 / k * (crosspoint.x - point.x) + point.y;
            }
            return crosspoint;

            }

        /// <summary>
        /// 两线段交点
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="p4"></param>
        /// <returns></returns>
        public static Vector3 GetPoint(Vector3 p1,Vector3 p2,Vector3 p3,Vector3 p4)
        {
            Vector3 point = Vector3.zero;
            float x = 0;
            float y = 0;
            float z = 0;
            double t1x = p2.x - p1.x;//直线1横坐标差
            double t1y = p2.y - p1.y;//直线1纵坐标差
            double t1z = p2.z - p1.z;
            double t2x = p4.x - p3.x;
            double t2y = p4.y - p3.y;
            double t2z = p4.z - p3.z;
            double t = 1;
            // When exactly one line keeps x constant, t is chosen so the other line reaches that
            // x, and y and z come from that other line only. With p1 (0,0,0), p2 (2,2,0) and a
            // line at x = 1, t = 0.5 and the result is (1,1,0). The y and z branches work the same
            // way.
            if ((t1x != 0 && t2x == 0) || (t1x == 0 && t2x != 0))
            {
                if (t2x == 0)
                {
                    t = (p3.x - p1.x) / t1x;
                    x = (float)(p1.x + t * t1x);
                    y = (float)(p1.y + t * t1y);
                    z = (float)(p1.z + t * t1z);
                    point = new Vector3(x, y, z);
                    return point;
                }
                else
                {
                    t = (p1.x - p3.x) / t2x;
                    x = (float)(p3.x + t * t2x);
                    y = (float)(p3.y + t * t2y);
                    z = (float)(p3.z + t * t2z);
                    point = new Vector3(x, y, z);
                    return point;
                }
            }
            else if ((t1y != 0 && t2y == 0) || (t1y == 0 && t2y != 0))
            {
                if (t2y == 0)
                {
                    t = (p3.y - p1.y) / t1y;
                    x = (float)(p1.x + t * t1x);
                    y = (float)(p1.y + t * t1y);
                    z = (float)(p1.z + t * t1z);
                    point = new Vector3(x, y, z);
                    return point;
                }
                else
                {
                    t = (p1.y - p3.y) / t2y;
                    x = (float)(p3.x + t * t2x);
                    y = (float)(p3.y + t * t2y);
                    z = (float)(p3.z + t * t2z);
                    point = new Vector3(x, y, z);
                    return point;
                }
            }
            else if ((t1z != 0 && t2z == 0) || (t1z == 0 && t2z != 0))
            {
                if (t2z == 0)
                {
                    t = (p3.z - p1.z) / t1z;
                    x = (float)(p1.x + t * t1x);
                    y = (float)(p1.y + t * t1y);
                    z = (float)(p1.z + t * t1z);
                    point = new Vector3(x, y, z);
                    return point;
                }
                else
                {
                    t = (p1.z - p3.z) / t2z;
                    x = (float)(p3.x + t * t2x);
                    y = (float)(p3.y + t * t2y);
                    z = (float)(p3.z + t * t2z);
                    point = new Vector3(x, y, z);
                    return point;
                }
            }
            else if (t1x != 0 && t2x != 0 && t1y != 0 && t2y != 0)
            {
                double d1 = p3.x * t2y - p3.y * t2x - t2y * p1.x + t2x * p1.y;
                double d2 = t1x * t2y - t1y * t2x;
                t = d1 / d2;
                x = (float)(p1.x + t * t1x);
                y = (float)(p1.y + t * t1y);
                z = (float)(p1.z + t * t1z);
                point = new Vector3(x, y, z);
                return point;
            }
            else if (t1x != 0 && t2x != 0 && t1z != 0 && t2z != 0)
            {
                double d1 = p3.x * t2z - p3.z * t2x - t2z * p1.x + t2x * p1.z;
                double d2 = t1x * t2z - t1z * t2x;
                t = d1 / d2;
                x = (float)(p1.x + t * t1x);
                y = (float)(p1.y + t * t1y);
                z = (float)(p1.z + t * t1z);
                point = new Vector3(x, y, z);
                return point;
            }
            else if (t1y != 0 && t2y != 0 && t1z != 0 && t2z != 0)
            {
                double d1 = p3.y * t2z - p3.z * t2y - t2z * p1.y + t2y * p1.z;
                double d2 = t1y * t2z - t1z * t2y;
                t = d1 / d2;
                x = (float)(p1.x + t * t1x);
                y = (float)(p1.y + t * t1y);
                z = (float)(p1.z + t * t1z);
                point = new Vector3(x, y, z);
                return point;
            }
            else
            {
                // Reached, for example, when both lines are parallel to the z axis.
                return Vector3.zero;
            }

        }

        /// <summary>
        /// 获取线段分割后的点
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static Vector3 GetStartNEnd(Vector3 pointA, Vector3 pointB, float length)
        {

           // Moves length along the unit direction from A to B, and length may exceed |AB|. From
           // (0,0,0) toward (0,4,0) with length 1, this gives (0,1,0).
           return (pointB - pointA).normalized * length + pointA;
        }
    }
}
