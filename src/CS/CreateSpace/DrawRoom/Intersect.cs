/*
 * Finds geometric relations between 2D points and segments for room drawing. detectIntersect
 * returns the point where two segments cross, or null, and uses the private inclusive between test
 * to keep that point inside both segments. intersect checks whether the bounding boxes of two
 * segments overlap. JudgePointOverlap treats two points closer than 20 units as the same point,
 * and no state is kept apart from the shared static instance.
 */
using System;
using UnityEngine;

namespace CS.CreateSpace.DrawRoom
{
    public class Intersect : MonoBehaviour
    {
        private static Intersect single = new Intersect();

        /// <summary>
        /// Returns the object held in the static field, creating a new one only when the field is
        /// null.
        /// </summary>
        public static Intersect instance()
        {
            if (single == null)
            {
                single = new Intersect();
            }
            return single;
        }

        private void Awake()
        {
        }

        /// <summary>
        /// 求两线段的交点
        /// </summary>
        public Vector2? detectIntersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
        {
            // Stays null unless a branch finds a point inside the segment ranges, so parallel,
            // non-crossing or out-of-range segments all return null.
            Vector2? intersection = null;
            float xi, yi;
            // A first segment whose x values differ by less than 1E-06 is treated as vertical, so
            // its line is x = p1.x; the second segment's line is evaluated at that x and the
            // resulting y is checked against the first segment's y span.
            if (Math.Abs(p1.x - p2.x) < 1E-06)
            {
                if (between(p1.x, p3.x, p4.x))
                {
                    var k = (p4.y - p3.y) / (p4.x - p3.x);
                    xi = p1.x;
                    yi = k * (xi - p3.x) + p3.y;
                    if (between(yi, p1.y, p2.y))
                    {
                        intersection = new Vector2(xi, yi);
                    }
                }
            }
            else if (Math.Abs(p3.x - p4.x) < 1E-06)
            {
                if (between(p3.x, p1.x, p2.x))
                {
                    var k = (p2.y - p1.y) / (p2.x - p1.x);
                    xi = p3.x;
                    yi = k * (xi - p2.x) + p2.y;
                    if (between(yi, p3.y, p4.y))
                    {
                        intersection = new Vector2(xi, yi);
                    }
                }
            }
            else
            {
                // Both lines are written as y = k(x - x0) + y0 and set equal to solve for xi.
                // Example: p1(0,0), p2(2,2), p3(0,2), p4(2,0) give k1 = 1 and k2 = -1, so xi = 2/2
                // = 1 and yi = 1, which lies inside both x ranges, and (1,1) is returned.
                var k1 = (p2.y - p1.y) / (p2.x - p1.x);
                var k2 = (p4.y - p3.y) / (p4.x - p3.x);
                // Slopes within 1E-06 of each other mean parallel or collinear lines, and these
                // yield no point.
                if (Math.Abs(k1 - k2) > 1E-06)
                {
                    xi = (p3.y - p1.y - (k2 * p3.x - k1 * p1.x)) / (k1 - k2);
                    yi = k1 * (xi - p1.x) + p1.y;
                    // Only the x ranges are checked, because xi already lies on both lines, so
                    // being inside both x spans puts the point on both segments.
                    if (between(xi, p1.x, p2.x) && between(xi, p3.x, p4.x))
                    {
                        intersection = new Vector2(xi, yi);
                    }
                }
            }
            return intersection;
        }

        /// <summary>
        /// 判断一个数是否在另外两个数之间
        /// </summary>
        /// <param name="judge">判断的数</param>
        /// <param name="judgeOne">较小的数</param>
        /// <param name="judgeTwo">较大的数</param>
        private bool between(double judge, double judgeOne, double judgeTwo)
        {
            bool isBetween = false;
            double tween = 0.0;

            // The bounds may arrive in either order, and swapping them keeps the inclusive test
            // correct, so between(1, 3, 0) is true.
            if (judgeOne > judgeTwo)
            {
                tween = judgeOne;
                judgeOne = judgeTwo;
                judgeTwo = tween;
            }
            if (judge >= judgeOne && judge <= judgeTwo)
            {
                isBetween = true;
            }
            return isBetween;
        }

        private bool intersect(Vector2 aa, Vector2 bb, Vector2 cc, Vector2 dd)
        {
            // Rejects as soon as one segment's bounding box lies wholly left of or below the
            // other's. Only a strict < rejects, so boxes whose edges touch count as overlapping.
            if (Math.Max(aa.x, bb.x) < Math.Min(cc.x, dd.x))
            {
                return false;
            }
            if (Math.Max(aa.y, bb.y) < Math.Min(cc.y, dd.y))
            {
                return false;
            }
            if (Math.Max(cc.x, dd.x) < Math.Min(aa.x, bb.x))
            {
                return false;
            }
            if (Math.Max(cc.y, dd.y) < Math.Min(aa.y, bb.y))
            {
                return false;
            }
            return true;
        }

        private Vector2 JudgePointOverlap(Vector2 pointOne, Vector2 point2, out bool overlapBool)
        {
            overlapBool = false;
            var judegOverlapVector2 = new Vector2();
            float dis = Vector2.Distance(pointOne, point2);
            // Points closer than 20 units count as the same point, and pointOne is returned with
            // the flag set; otherwise a zero vector is returned with the flag false.
            if (dis < 20)
            {
                judegOverlapVector2 = pointOne;
                overlapBool = true;
            }
            return judegOverlapVector2;
        }
    }
}
