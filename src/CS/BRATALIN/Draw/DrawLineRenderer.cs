/*
 * Runs an interactive polygon drawing tool on the z = 0 plane. After StartDraw, a press places the
 * first vertex, and each later vertex is committed when the pointer rests with the button held or
 * when the button is released. Each Update refreshes the preview edge, its length label and the
 * guide lines (ConstantlyLine), may commit a vertex (DrawLine), then aligns the label root with
 * the line root (Follow). Vertices collect in the shared disposePoint. Once it yields a valid
 * point set, middle points of straight axis-aligned runs are dropped and the area is checked; then
 * either doneDraw gets the points or drawing restarts. Stroke redraws a given list as a closed,
 * labelled outline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CS.BRATALIN.Draw
{
    public class DrawLineRenderer : MonoBehaviour
    {
        //鼠标按下形成的点；  
        private Nullable<Vector3> lastPoint;
        //现在的点  
        private Vector3 nowPoint;

        private Camera camera;


        //最大面积
        public float maxArea = 10;

        private RendererLine line;

        private DisposePoint disposePoint;
        public event Handler doneDraw;
        /// <summary>
        /// 返回的点集
        /// </summary>
        private List<Vector3> pointList;
        private SpaceManager spaceMan;

        GameObject lineRoot;
        GameObject plane;
        GameObject labelRoot;

        private bool Done = true;

        private Vector3 lineRootPos;

        private UILabel singleLabel;

        private float stayTime = 0.8f;
        private Vector3 labelPos;
        private float distance;
        private Quaternion rotate;

        private DrawSubline subline;

        private float AmendmentDistance = 0.3f;

        private int showLength = 1000;
        private string unit = "mm";

        GameObject ClosePlan;

        void Start()
        {
            this.camera = Camera.main;
            this.line = new RendererLine();
            this.disposePoint = new DisposePoint();
            this.spaceMan = new CreateMesh();
        }
        void Update()
        {
            // The order matters: ConstantlyLine refreshes nowPoint before DrawLine may commit it,
            // and Follow runs last so the labels track this frame's lineRoot.
            ConstantlyLine();
            DrawLine();
            Follow();
        }
        /// <summary>
        /// 取消绘制
        /// </summary>
        public void CancleDraw()
        {
            // Clearing lastPoint makes the next press start a new shape; the lines under lineRoot
            // and the preview line are destroyed, while labelRoot is left in place.
            lastPoint = null;
            line.DestrySingleLine();

            Done = true;
            if (subline != null)
            {
                Destroy(subline);
                subline = null;
            }
            if (ClosePlan != null)
            {
                Destroy(ClosePlan);
                ClosePlan = null;
            }
            disposePoint.Empty();
            Destroy(lineRoot);
        }

        public void Empty()
        {
            Destroy(plane);
            Destroy(lineRoot);
            Destroy(labelRoot);
        }

        /// <summary>
        /// 交画线功能
        /// </summary>
        public void StartDraw()
        {

            CancleDraw();
            Empty();
            Done = false;
            if (subline == null)
            {
                subline = camera.gameObject.AddComponent<DrawSubline>();
            }

            labelRoot = CreateLabelRoot();

            Camera.main.transform.position = new Vector3(0, 0, -10);
        }

        /// <summary>
        /// 显示画线
        /// </summary>
        /// <param name="point"></param>
        public void Stroke(List<Vector3> point)
        {
            int next = 0;
            CreateLineRoot();
            Destroy(labelRoot);
            labelRoot = CreateLabelRoot();

            Camera.main.transform.position = new Vector3(0, 0, -10);

            for (int i = 0; i < point.Count; i++)
            {
                Vector3 pointA = point[i];
                // next runs one ahead of i, so pointB is the next point; once i reaches the last
                // index the edge wraps to point 0.
                Vector3 pointB = point[(next++) >= point.Count - 1 ? 0 : next];
                GameObject line = this.line.DrawLine(pointA, pointB);
                ShowLabel(labelRoot, pointA, pointB);
                line.transform.parent = lineRoot.transform;
            }
        }

        void CreateLineRoot()
        {
            lineRoot = new GameObject();
            lineRoot.name = "LineRoot";
        }


        /// <summary>
        /// 绑定鼠标事件,画线
        /// </summary> 主要实现绘画线功能；
        void DrawLine()
        {
            // The first press of a session takes the mouse position, flattens it onto z = 0 and
            // stores it as both the first vertex and the start of the first edge.
            if (InputTool.Down && !Done)
            {
                //存储画线的点，当第一次开始画线时值为空；  
                if (lastPoint == null)
                {
                    lastPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    lastPoint = new Vector3(lastPoint.Value.x, lastPoint.Value.y, 0);

                    disposePoint.Add(lastPoint.Value);
                    CreateLineRoot();
                }
            }

            // A vertex is committed either after a dwell (MouseStay) or on release (InputTool.Up),
            // using nowPoint as last set by ConstantlyLine.
            if (MouseStay() || InputTool.Up)
            {
                if (!Done)
                {
                    if (lastPoint != null)
                    {
                        // Too-short edges are ignored: with lastPoint at (0,0,0) and nowPoint at
                        // (0.3,0.2,0) the distance is about 0.36, so nothing is committed. After a
                        // commit lastPoint equals nowPoint, so repeated dwells on the same spot
                        // add no duplicate vertex.
                        if (Vector3.Distance(lastPoint.Value, nowPoint) < 0.5f)
                        {
                            return;
                        }

                        nowPoint = disposePoint.AmendmentPoint(nowPoint, AmendmentDistance);

                        line.DrawLine(lastPoint.Value, nowPoint).transform.parent = lineRoot.transform;

                        ShowLabel(labelRoot, lastPoint.Value, nowPoint);
                        lastPoint = nowPoint;



                        disposePoint.Add(lastPoint.Value);

                        // A non-null result from GetValidPoint ends the session: the points have
                        // their in-line vertices removed and then pass or fail the area check.
                        pointList = disposePoint.GetValidPoint();

                        if (pointList != null)
                        {
                            List<Vector3> reaults = DeleteParallelPoint(pointList);
                            bool areaState = ReachArea(reaults);
                            if (areaState)
                            {
                                // On success the drawn lines and the preview are removed before
                                // doneDraw receives the cleaned points; the edge labels under
                                // labelRoot stay.
                                CancleDraw();
                                Destroy(singleLabel.gameObject);

                                if (doneDraw != null)
                                {
                                    doneDraw(reaults);
                                }
                            }
                            else
                            {
                                MessageTool.Prompted("绘制的空间不符合要求");
                                StartDraw();
                            }
                        }
                    }
                }
            }

        }

        private void ConstantlyLine()
        {
            if (lastPoint != null)
            {
                // If the mouse has not moved since the last frame the preview, and the locked and
                // snapped point a click commits, are kept.
                if (MouseMove())
                {
                    return;
                }
                nowPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                nowPoint.z = 0;
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    // Holding left Shift keeps only the larger offset from the last vertex. From
                    // (0,0) with the mouse at (1,3), |3| > |1|, so x is set to 0 and the point
                    // becomes (0,3).
                    if (Mathf.Abs(nowPoint.y - lastPoint.Value.y) > Mathf.Abs(nowPoint.x - lastPoint.Value.x))
                    {
                        nowPoint.x = lastPoint.Value.x;
                    }
                    else
                    {
                        nowPoint.y = lastPoint.Value.y;
                    }
                }
                nowPoint = disposePoint.AmendmentPoint(nowPoint, AmendmentDistance);

                line.DrawSingleLine(lastPoint.Value, nowPoint);

                SingleUILabel(labelRoot, lastPoint.Value, nowPoint);

                DrawSubline(nowPoint);

                // DynamicGetValidPoint is given the uncommitted point, so CloseState can show
                // spaceMan's vertical plane for the shape before that vertex is committed.
                CloseState(disposePoint.DynamicGetValidPoint(nowPoint));

            }
        }

        bool ReachArea(List<Vector3> point)
        {
            return Mathf.Abs(TriangulateXY.Area(point.ToArray())) > maxArea;
        }

        void CloseState(List<Vector3> validPoint)
        {
            if (validPoint != null)
            {
                if (ClosePlan != null)
                {
                    Destroy(ClosePlan);
                    ClosePlan = null;
                }
                ClosePlan = spaceMan.CreateVerticalPlan(validPoint);
                // While a plane is shown, closeState makes MouseStay return false, so a vertex can
                // then only be committed by releasing the button.
                closeState = true;

            }
            else
            {
                if (ClosePlan != null)
                {
                    Destroy(ClosePlan);
                    ClosePlan = null;
                }
                closeState = false;
            }
        }

        /// <summary>
        /// Works on the caller's list itself, not a copy, so pointList is changed too; each vertex
        /// is judged against its original neighbours before any removal.
        /// </summary>
        private List<Vector3> DeleteParallelPoint(List<Vector3> point)
        {
            List<Vector3> list = point;
            List<int> index = new List<int>();
            int count = list.Count;
            // previous starts at count-2 so that on the first pass it has advanced to count-1, the
            // point before index 0.
            int previous = count - 2;
            int next = 0;


            //寻找需要删除的点的序列
            for (int cur = 0; cur < count; cur++)
            {
                // The post-increment leaves previous one step ahead after this line; it wraps to 0
                // past the last index.
                previous = (previous++) >= count - 1 ? 0 : previous;
                // Same pattern for next: it becomes cur+1 and wraps to 0 after the last point.
                next = (next++) >= count - 1 ? 0 : next;

                // A vertex is kept unless it and both neighbours share the same x, or all three
                // share the same y, by exact float equality. In (0,0),(1,0),(2,0),(2,2),(0,2), the
                // vertex (1,0) lies on y = 0 with both neighbours and is removed.
                if (((list[previous].x != list[cur].x) || (list[cur].x != list[next].x)) && ((list[previous].y != list[cur].y) || (list[cur].y != list[next].y)))
                {
                    continue;
                }
                index.Add(cur);

            }


            //实现删除
            for (int j = index.Count - 1; j >= 0; j--)
            {
                list.RemoveAt(index[j]);
            }
            // Sets the winding: the order is reversed whenever TriangulateXY.Area reports a
            // positive value for it.
            if (TriangulateXY.Area(list.ToArray()) > 0)
            {
                list.Reverse();
            }
            return list;
        }

        /// <summary>
        /// Each call loads the label prefab from Resources and adds a new instance under parent; z
        /// is forced to 0 and unit is appended to the text.
        /// </summary>
        private UILabel CreateUILabel(GameObject parent, Vector3 pos, Quaternion rotate, string txt)
        {
            GameObject label = Resources.Load<GameObject>("BRATALIN/UI/UILabel");
            UILabel uilabel = NGUITools.AddChild(parent, label).GetComponent<UILabel>();

            pos.z = 0;
            uilabel.transform.position = pos;
            uilabel.transform.rotation = rotate;
            uilabel.fontSize = 31;
            uilabel.text = txt+unit;

            return uilabel;

        }

        private void SingleUILabel(GameObject parent, Vector3 posA, Vector3 posB)
        {
            distance = GetDistance(posA, posB);
            labelPos = GetUIPosition(posA, posB);
            rotate = GetRotate(posA, posB);

            if (singleLabel == null)
            {
                singleLabel = CreateUILabel(parent, labelPos, rotate, distance.ToString());

            }

            singleLabel.text = distance.ToString()+unit;
            singleLabel.transform.position = labelPos;

        }

        public void ShowLabel(GameObject parent, Vector3 posA, Vector3 posB)
        {
            distance = GetDistance(posA, posB);
            labelPos = GetUIPosition(posA, posB);
            rotate = GetRotate(posA, posB);

            CreateUILabel(parent, labelPos, rotate, distance.ToString());
        }

        float GetDistance(Vector3 posA, Vector3 posB)
        {
            // Truncates toward zero after scaling by showLength: a world distance of 1.23456 gives
            // 1234, which is labelled 1234mm.
            return (int)(Vector3.Distance(posA, posB) * showLength);
        }

        Vector3 GetUIPosition(Vector3 posA, Vector3 posB)
        {
            // The edge midpoint is projected to screen space with the drawing camera and back into
            // the NGUI camera's world, so the label sits at the midpoint's screen position.
            return UICamera.mainCamera.ScreenToWorldPoint(camera.WorldToScreenPoint((posA + posB) / 2));
        }
        Quaternion GetRotate(Vector3 posA, Vector3 posB)
        {
            return Quaternion.identity;
        }

        GameObject CreateLabelRoot()
        {
            // Parent is set before localPosition and localScale in the initializer, so the zero
            // position and unit scale are relative to the UI root.
            return new GameObject()
            {
                transform = { parent = CommentData.Instance.UIROOT.transform, localPosition = Vector3.zero, localScale = Vector3.one },
                name = "LabelRoot"
            };
        }

        void Follow()
        {
            if (lineRoot != null && labelRoot != null)
            {
                labelRoot.transform.position = UICamera.mainCamera.ScreenToWorldPoint(camera.WorldToScreenPoint(lineRoot.transform.position));
            }
        }

        void DrawSubline(Vector3 currPos)
        {
            if (subline == null)
            {
                return;
            }
            subline.inputPos = camera.WorldToScreenPoint(currPos);
            switch (disposePoint.GetAlingnment(currPos))
            {
                case Alignment.all:
                    subline.vertical = true;
                    subline.level = true;
                    break;
                case Alignment.level:
                    subline.level = true;
                    subline.vertical = false;
                    break;
                case Alignment.vertical:
                    subline.vertical = true;
                    subline.level = false;
                    break;
                case Alignment.no:
                    subline.vertical = false;
                    subline.level = false;
                    break;

            }

        }


        private float currTime = 0;
        private bool closeState = false;
        private Vector3 currMousePosition;

        /// <summary>
        /// Returns true at most once per stayTime while the button stays down with zero offsets.
        /// Any movement or release pushes currTime to now plus 0.8 s, so after moving at t = 2.0
        /// the first true comes once Time.time passes 2.8.
        /// </summary>
        private bool MouseStay()
        {
            if (closeState)
            {
                return false;
            }
            if (InputTool.Button && InputTool.Xoffset == 0 && InputTool.Yoffset == 0)
            {
                if (Time.time > currTime)
                {
                    currTime = Time.time + stayTime;
                    return true;
                }
            }
            else
            {
                currTime = Time.time + stayTime;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the mouse has not moved since the previous call and records the
        /// current position either way; the first call compares with (0,0,0).
        /// </summary>
        private bool MouseMove()
        {
            if (Input.mousePosition == currMousePosition)
            {
                currMousePosition = Input.mousePosition;
                return true;
            }
            else
            {
                currMousePosition = Input.mousePosition;
                return false;
            }
        }





    }
}

/* 交互方式
     * 绘制第一条线 拖动第二个点成形
     * 获取第一条线的另一个点，拖动第3个点成型
     * 获取第二条线的另一个点，拖动第4个点成型
     * 直至第一个点和最后一个点相连，显示具体形状
*/
