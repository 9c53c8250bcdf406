/*
 * Implements a screen-space ruler. A first left click fixes the start point, the end point follows
 * the mouse each frame, and a second click freezes the measurement. Update handles the clicks and
 * the state flags. OnPostRender tracks the moving end, fills the three distance labels and draws
 * the lines with GL. OnGUI and RangingClear reset the shared state. The flags rangeBG, IsReady,
 * isMove and isDraw, together with pointList, carry the measurement between these callbacks, and
 * camera movement is switched off while measuring.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using CS.UI.Right.LookType;
using CS.Drag;
/// <summary>
/// 测距工具
/// </summary>
public class Ranging : MonoBehaviour
{
    public Material mat;
    public Color col = Color.red;
    public GameObject RangeButton;
    public GameObject disTest1;
    public GameObject disTest2;
    public GameObject disTest3;
    public bool rangeBG;                    //测距能否使用标记
    public GameObject sprite;
    public Vector3 pos1;                    //首先点击的点坐标
    public Vector3 pos2;                    //正在移动中的点坐标
    private Vector3 pos3;                   //与前两个点拼成直角的点
    public bool IsReady;                    //开始画线的标记
    public bool isDraw;                     //可以连线的标记
    public bool isMove;                     //画线的标记
    public List<Vector3> pointList;         //画线的全局的List坐标集合
    private int index;
    private float dis1;                     //测距
    private float dis2;
    private float dis3;
    private Vector3 p1;
    private Vector3 p2;
    private Vector3 p3;
    private GameObject mainRoot;
    /// <summary>
    /// Looks up the button, the three distance labels and the button sprite under MainRoot. Setting
    /// rangeBG to true marks that no finished measurement is on screen yet.
    /// </summary>
    private void Awake()
    {
        pointList = new List<Vector3>();
        mat = new Material(Shader.Find("Sprites/Default"));
        if (mainRoot == null)
            mainRoot = GameObject.Find("MainRoot");
        RangeButton = TransformHelper.FindChild(mainRoot.transform, "RangingButton").gameObject;
        disTest1 = TransformHelper.FindChild(mainRoot.transform, "Ranging1").gameObject;
        disTest2 = TransformHelper.FindChild(mainRoot.transform, "Ranging2").gameObject;
        disTest3 = TransformHelper.FindChild(mainRoot.transform, "RangingBias").gameObject;
        sprite = TransformHelper.FindChild(mainRoot.transform, "RangingButtonSprite").gameObject;
        rangeBG = true;
    }
    void Update()
    {
        // IsMouseOverUI is true only over the RangingButton, so clicks on that button never place
        // points; other UI clicks are handled by the clear check further down.
        if (Input.GetMouseButtonDown(0) && !IsMouseOverUI())
        {
            if (LookTypeSwitch.Instance.CurrentLookType == "Roam" || LookTypeSwitch.Instance.CurrentLookType == string.Empty)
                return;
            // A click after a finished measurement (rangeBG false, isDraw true) discards it and
            // rearms, so the same click then becomes the new start point below.
            if (!rangeBG)
            {
                if (isDraw)
                {
                    if (pointList.Count > 0)
                    {
                        rangeBG = true;
                        pointList.Clear();
                        IsReady = true;
                    }
                }
            }
            if (IsReady)
            {
                // First click: stores the start point and lets OnPostRender follow the mouse, with
                // camera movement disabled so the view stays still while measuring.
                if (pointList.Count < 1)
                {
                    pos1 = Input.mousePosition;
                    pointList.Add(pos1);
                    isMove = true;
                    LookTypeSwitch.Instance.SetCameraMove(false);
                }
                // On the second click OnPostRender has already added the moving end, so the list
                // holds two points. Unless the right-triangle view is shown, the end is snapped to
                // a straight horizontal or vertical line along its larger offset. For example,
                // start (100,100) and end (130,260) give |dy| 160 > |dx| 30, so the end becomes
                // (100,260).
                if (pointList.Count > 1)
                {
                    if (dis3 >= 322 && dis2 >= 300)
                    { }
                    else
                    {
                        float x1 = pos1.x;
                        float x2 = pos2.x;
                        float y1 = pos1.y;
                        float y2 = pos2.y;
                        if (Mathf.Abs(y2 - y1) > Mathf.Abs(x2 - x1))
                        {
                            pointList.RemoveAt(pointList.Count - 1);
                            pos2 = new Vector3(pos1.x, pos2.y);
                            p2 = Camera.main.ScreenToWorldPoint(pos2);
                            disTest1.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, 0));
                            disTest1.transform.localPosition += new Vector3(0, 10, 0);
                            dis1 = Vector3.Distance(p1, p2) * 1000;
                            disTest1.GetComponent<UILabel>().text = dis1.ToString("F0");
                        }
                        // When both offsets are equal, neither branch runs and the end keeps its
                        // diagonal position.
                        if (Mathf.Abs(y2 - y1) < Mathf.Abs(x2 - x1))
                        {
                            pointList.RemoveAt(pointList.Count - 1);
                            pos2 = new Vector3(pos2.x, pos1.y);
                            p2 = Camera.main.ScreenToWorldPoint(pos2);
                            disTest1.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, 0));
                            disTest1.transform.localPosition += new Vector3(0, 10, 0);
                            dis1 = Vector3.Distance(p1, p2) * 1000;
                            disTest1.GetComponent<UILabel>().text = dis1.ToString("F0");
                        }
                    }
                    // Freezes the measurement: OnPostRender stops updating the points, but it
                    // keeps drawing them because isDraw stays true.
                    isMove = false;
                    IsReady = false;
                    rangeBG = false;
                }
            }
        }
        // A right click, or a left click over UI, cancels a measurement that is in progress or
        // shown and restores camera movement.
        if (isDraw || IsReady)
        {
            if ((Input.GetMouseButtonDown(0) && IsOverUI.IsMouseOverUI()) || Input.GetMouseButtonDown(1))
            {
                RangingClear();
                LookTypeSwitch.Instance.SetCameraMove(true);
            }
        }
    }
    void OnGUI()
    {
        if (LookTypeSwitch.Instance.CurrentLookType == "Roam")
            return;
        // Scrolling cancels the measurement much like RangingClear does, but it leaves IsReady as
        // it was and does not touch SelectObject.
        if (Event.current.type == EventType.ScrollWheel)
        {
            pointList.Clear();
            disTest1.GetComponent<UILabel>().text = string.Empty;
            disTest2.GetComponent<UILabel>().text = string.Empty;
            disTest3.GetComponent<UILabel>().text = string.Empty;
            isDraw = false;
            isMove = false;
            rangeBG = true;
            sprite.SetActive(false);
            LookTypeSwitch.Instance.SetCameraMove(true);
        }
    }
    void OnPostRender()
    {
        // Runs after the camera renders, every frame while measuring. The last list entry is
        // replaced by the current mouse position, and pos3 is the corner that shares pos2's x and
        // pos1's y.
        if (isMove)
        {
            SelectObject.Instance.ThisState = false;
            if (pointList.Count > 1)
                pointList.RemoveAt(pointList.Count - 1);
            pos2 = Input.mousePosition;
            pos3 = new Vector3(pos2.x, pos1.y);
            // Screen points become world points through the main camera, and their distances are
            // multiplied by 1000 for display. Each label sits at the screen midpoint of its side,
            // converted through the UI camera and nudged by a small local offset.
            p1 = Camera.main.ScreenToWorldPoint(pos1);
            p2 = Camera.main.ScreenToWorldPoint(pos2);
            p3 = Camera.main.ScreenToWorldPoint(pos3);
            pointList.Add(pos2);
            disTest1.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2, 0));
            disTest1.transform.localPosition += new Vector3(0, 10, 0);
            disTest1.transform.localEulerAngles = new Vector3(0, 0, 50);
            disTest2.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3((pos1.x + pos3.x) / 2, (pos1.y + pos3.y) / 2, 0));
            disTest2.transform.localPosition += new Vector3(0, -10, 0);
            disTest3.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3((pos3.x + pos2.x) / 2, (pos3.y + pos2.y) / 2, 0));
            disTest3.transform.localPosition += new Vector3(10, 0, 0);
            disTest3.transform.localEulerAngles = new Vector3(0, 0, -90);
            dis1 = Vector3.Distance(p1, p2) * 1000;
            dis2 = Vector3.Distance(p1, p3) * 1000;
            dis3 = Vector3.Distance(p2, p3) * 1000;
            isDraw = true;
            // A zero length shows an empty label instead of 0.
            if (dis1 == 0)
            {
                disTest1.GetComponent<UILabel>().text = string.Empty;
            }
            else
            {
                disTest1.GetComponent<UILabel>().text = dis1.ToString("F0");
                disTest1.GetComponent<UILabel>().color = Color.black;
            }
            // The legs are labelled only when the vertical leg (dis3) exceeds 322 and the
            // horizontal leg (dis2) exceeds 300. Otherwise only the straight distance is labelled,
            // and that label is unrotated.
            if (dis3 > 322 && dis2 > 300)
            {
                if (dis2 == 0)
                {
                    disTest2.GetComponent<UILabel>().text = string.Empty;
                }
                else
                {
                    disTest2.GetComponent<UILabel>().text = dis2.ToString("F0");
                    disTest2.GetComponent<UILabel>().color = Color.black;
                }
                if (dis3 == 0)
                {
                    disTest3.GetComponent<UILabel>().text = string.Empty;
                }
                else
                {
                    disTest3.GetComponent<UILabel>().text = dis3.ToString("F0");
                    disTest3.GetComponent<UILabel>().color = Color.black;
                }
            }
            else
            {
                disTest1.transform.localEulerAngles = new Vector3(0, 0, 0);
                disTest2.GetComponent<UILabel>().text = string.Empty;
                disTest3.GetComponent<UILabel>().text = string.Empty;
            }
        }
        // Draws in GL's orthographic space, where 0..1 spans the screen, so pixel positions are
        // divided by the screen size. For example, (960,540) on a 1920x1080 screen maps to
        // (0.5,0.5). The two legs are drawn only under the same threshold as their labels.
        if (isDraw)
        {
            if (!mat)
            {
                Debug.LogError("material == null");
                return;
            }
            GL.PushMatrix();
            mat.SetPass(0);
            GL.LoadOrtho();
            GL.Begin(GL.LINES);
            GL.Color(col);
            GL.Vertex3(pos1.x / Screen.width, pos1.y / Screen.height, pos1.z);
            GL.Vertex3(pos2.x / Screen.width, pos2.y / Screen.height, pos2.z);
            if (dis3 > 322 && dis2 > 300)
            {
                GL.Vertex3(pos1.x / Screen.width, pos1.y / Screen.height, pos1.z);
                GL.Vertex3(pos3.x / Screen.width, pos3.y / Screen.height, pos3.z);
                GL.Vertex3(pos3.x / Screen.width, pos3.y / Screen.height, pos3.z);
                GL.Vertex3(pos2.x / Screen.width, pos2.y / Screen.height, pos2.z);
            }
            GL.End();
            GL.PopMatrix();
        }
    }
    /// <summary>
    /// Raycasts with the NGUI camera at the mouse and returns true only when the hit object is on
    /// layer 5, Unity's UI layer, and is named RangingButton. The hit is also stored in
    /// UICamera.lastHit.
    /// </summary>
    public bool IsMouseOverUI()
    {
        Vector3 pos = Input.mousePosition;
        var hoverobject = UICamera.Raycast(pos, out UICamera.lastHit) ? UICamera.lastHit.collider.gameObject : null;
        if (hoverobject != null)
        {
            if (hoverobject.layer == 5)
            {
                if (hoverobject.name == "RangingButton")
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Resets the flags, points and labels, returns rangeBG to true and re-enables SelectObject,
    /// which OnPostRender switched off while measuring. The button sprite stays visible only when
    /// the hovered UI object is the ranging button.
    /// </summary>
    void RangingClear()
    {
        if (IsOverUI.hoverobject != RangeButton)
        {
            sprite.SetActive(false);
        }
        isDraw = false;
        isMove = false;
        IsReady = false;
        pointList.Clear();
        disTest1.GetComponent<UILabel>().text = string.Empty;
        disTest2.GetComponent<UILabel>().text = string.Empty;
        disTest3.GetComponent<UILabel>().text = string.Empty;
        rangeBG = true;
        SelectObject.Instance.ThisState = true;
    }
}
