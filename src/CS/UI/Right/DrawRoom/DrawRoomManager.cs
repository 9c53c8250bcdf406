/*
 * Runs the room-outline step as a screen kept across scene loads. Three left-side buttons pick
 * free drawing, typed dimensions or a template, and each button carries a hidden "select" outline.
 * Picking a mode clears the shared room data and earlier geometry, then shows only that mode's
 * panel through SetActive. Every mode reports its corner points to getPoint, which stores them in
 * SpaceData. In the two drawing modes getPoint also strokes the outline and builds walls; in
 * template mode it finishes at once. While no mode is selected, Update clicks the first button, so
 * the screen opens in template mode and returns to it after drawComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.BRATALIN.Draw;
using CS.Data.SpaceData;
using CS.Scene;
using CS.CreateSpace.Space;
using CS.UI.Right.LookType;
using DevelopEngine;

namespace CS.UI.Right.DrawRoom
{
    public class DrawRoomManager : MonoSingleton<DrawRoomManager>
    {
        /// <summary>
        /// 当前选择的绘制方式
        /// </summary>
        private GameObject currentType;

        /// <summary>
        /// 输入参数窗口
        /// </summary>
        private GameObject inputWindow;

        /// <summary>
        ///  模型管理类
        /// </summary>
        private GameObject modelManager;

        /// <summary>
        /// 输入参数类
        /// </summary>
        private GameObject inputParameterWindow;

        /// <summary>
        /// 绘制类
        /// </summary>
        private DrawLineRenderer drawLine;

        /// <summary>
        /// 矩形墙体
        /// </summary>
        private GameObject verticalPlan;

       /// <summary>
       /// 错误显示文本
       /// </summary>
        private ErrorDisplay errorLog;

        /// <summary>
        /// 右边按钮容器
        /// </summary>
        private Transform right;

        /// <summary>
        /// 左边按钮容器
        /// </summary>
        private Transform left;

        /// <summary>
        /// 按钮的Z轴深度
        /// </summary>
        private int depth = 5;

        /// <summary>
        /// buttonAtlase
        /// </summary>
        private List<string> buttonAtlase = new List<string> { "DrawByMode", "DrawByParameter", "AutoDraw" };

        /// <summary>
        /// 完成按钮
        /// </summary>
        private GameObject complete;

        /// <summary>
        /// 是否自主绘制
        /// </summary>
        private bool isAutoDraw;

        /// <summary>
        /// 是否是摸版绘制
        /// </summary>
        private bool isDrawByMode;

        /// <summary>
        /// 模型绘制管理类
        /// </summary>
        ModelSelectManager modeSelectManager;



        void Awake()
        {
            // Either container may be missing; the code below skips re-parenting in that case.
            right = gameObject.transform.Find("Right");
            left = gameObject.transform.Find("Left");

            // Keeps this object and its child buttons when another scene loads, since drawComplete
            // switches scenes.
            DontDestroyOnLoad(gameObject);
            // Only the prefab is loaded here; CreateInputParameterWindow instantiates it the first
            // time it is needed.
            inputWindow = Resources.Load("UIPref/Right/DrawRoom/InputParameterWindow", typeof(GameObject)) as GameObject;
            //将按钮克隆到指定的位置
            for (int i = 0; i < buttonAtlase.Count; i++)
            {
                // The button names come from buttonAtlase, and ClickGameObj switches on those
                // names, so the list entries must match its case labels. Depth is i + 6, so the
                // three buttons get depths 6, 7 and 8.
                var obj = CreateButton(buttonAtlase[i], i + 6);
                if (left)
                {
                    obj.transform.parent = left.transform;
                }
                // Buttons stack downward 238 units apart: i = 0 gives y -238, i = 1 gives -476 and
                // i = 2 gives -714.
                obj.transform.localPosition = new Vector2(100, -238 + (i * (-238)));


                // The outline sprite uses the "_1" name and one depth above its button. It has no
                // collider, so clicks land on the parent button.
                var dotted = CreateButton(buttonAtlase[i] + "_1", i + 7, false);
                dotted.transform.parent = obj.transform;
                dotted.transform.localPosition = Vector2.zero;
                // Renamed because ClickGameObj and drawComplete find the outline by the child name
                // "select".
                dotted.name = "select";
                dotted.SetActive(false);
                // The clicked button is passed to ClickGameObj, and its name decides the mode.
                UIEventListener.Get(obj).onClick = ClickGameObj;
            }

            //完成
            complete = CreateButton("Complete", 1, true, 179, 70);
            // Complete stays hidden until getPoint receives an outline with a long enough edge.
            UIEventListener.Get(complete).onClick = drawComplete;
            complete.SetActive(false);
            if (right != null)
            {
                complete.transform.parent = right;
            }
            complete.transform.localPosition = new Vector3(-132, -75, 0);


            //初始化绘制类
            drawLine = gameObject.AddComponent<DrawLineRenderer>();
            //监听事件
            drawLine.doneDraw += getPoint;


            gameObject.transform.localPosition = new Vector3(-1024, 768, 0);

        }
        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="altasName">图集名字</param>
        /// <param name="depth">按钮深度</param>
        /// <returns></returns>
        private GameObject CreateButton(string altasName, int depth, bool isBoxClider = true, int width = 200, int height = 200)
        {
            // The new object sits at the scene root until the caller re-parents it. Its name and
            // its sprite name are both altasName.
            GameObject gameObj = new GameObject();
            gameObj.name = altasName;

            var button = gameObj.AddComponent<UISprite>();
            button.atlas = CommentData.Instance.DrawRoomAtlas;
            button.spriteName = altasName;
            button.width = width;
            button.height = height;
            button.depth = depth;
            if (isBoxClider)
            {
                // Added after the size is set so the collider matches the sprite. UIEventListener
                // needs the collider to receive clicks.
                NGUITools.AddWidgetCollider(gameObj);
            }
            return gameObj;
        }
        /// <summary>
        /// 绘制结束调用
        /// </summary>
        /// <param name="target">点击的go</param>
        private void drawComplete(GameObject target)
        {
            // Clearing currentType makes Update select the first mode again on the next frame.
            if (currentType != null && currentType.transform.FindChild("select") != null)
            {
                currentType.transform.FindChild("select").gameObject.SetActive(false);
                currentType = null;
            }
            // Returns to the main scene in the 2D look and hides Complete until a new outline
            // arrives.
            Scenes.Instance.showScene("mainScene");
            LookTypeSwitch.Instance.setDefaultLookType("2D");
            complete.SetActive(false);
            resetDrawRoom();
            // Cleared after the destroy so that later checks such as moveCameralForDraw find no
            // plan.
            verticalPlan = null;
            drawLine.Empty();
        }
        private void ClickGameObj(GameObject go)
        {
            // The mode already selected keeps its flag, its outline and the room's data.
            if (currentType == go)
            {
                return;
            }
            //全局的变量，没有设置在此时 可能被上次的还原
            isDrawByMode = false;
            // Every mode switch discards the current room data and file name before the new mode
            // starts.
            SpaceData.Instance.Reset();
            ModelDataReadAndWrite.Instance.fileName = string.Empty;

            resetDrawRoom();
            if (currentType != null && currentType.transform.FindChild("select") != null)
            {
                currentType.transform.FindChild("select").gameObject.SetActive(false);
            }
            currentType = go;
            isAutoDraw = false;
            complete.SetActive(false);


            CeilingController.Instance.dragSet.EmtpyButton();

            // Any other name only leaves the reset state and the new selection outline in place.
            switch (go.name)
            {
                case "AutoDraw":
                    // Free drawing sets the main camera's orthographic size to 10. It then starts
                    // line drawing and hides the other two panels.
                    Camera.main.orthographicSize = 10;
                    SetActive(true, false, false);
                    isAutoDraw = true;

                    //启动自主绘制 手动设置区域取消
                    if (modeSelectManager != null)
                    {
                        modeSelectManager.DestroyThis(null);
                    }
                    removePlaneMove();  
                    CreateSpaces.Instance.spaceMan.Empty();
                    ClearAll.ClearUnUsed();
                    break;
                case "DrawByParameter":

                    // The window is created before SetActive runs, because SetActive only toggles
                    // panels that already exist.
                    CreateInputParameterWindow();
                    SetActive(false, true, false);

                    //手动设置区域取消
                    if (modeSelectManager != null)
                    {
                        modeSelectManager.DestroyThis(null);
                    }

                    CreateSpaces.Instance.spaceMan.Empty();
                    ClearAll.ClearUnUsed();
                    break;
                case "DrawByMode":
                    // This flag makes getPoint finish immediately instead of stroking the outline.
                    isDrawByMode = true;
                    CreateModelPlane();
                    SetActive(false, false, true);
                    //模型摆放控制

                    CreateSpaces.Instance.spaceMan.Empty();
                    ClearAll.ClearUnUsed();
                    break;
                default:
                    break;
            }
            // Shows the outline of the newly selected button.
            if (currentType.transform.FindChild("select"))
            {
                currentType.transform.FindChild("select").gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// 模型绘制
        /// </summary>
        private void CreateModelPlane()
        {
            // The template manager is created once and then reused.
            if (modelManager == null)
            {
                modelManager = new GameObject("ModelManager");
                modeSelectManager = modelManager.AddComponent<ModelSelectManager>();

                // Subscribed only when the manager is created, so getPoint is attached once
                // however often template mode is chosen.
                modeSelectManager.sendPointList += getPoint;
            }
            //让模型绘制面板生成
            modeSelectManager.Generate();
        }



        /// <summary>
        /// 设置二维绘制操作时的面板标志
        /// </summary>
        /// <param name="autoDraw">自由绘制</param>
        /// <param name="parameter">输入参数绘制</param>
        /// <param name="mode">模板绘制面板</param>
        private void SetActive(bool autoDraw, bool parameter, bool mode)
        {
            // Free drawing starts the line renderer; the other modes empty the line and cancel
            // drawing.
            if (drawLine != null)
            {
                if (autoDraw)
                {
                    drawLine.StartDraw();
                }
                else
                {
                    drawLine.Empty();
                    drawLine.CancleDraw();
                }

            }
            // Panels that were never created stay absent instead of being built here.
            if (inputParameterWindow != null)
            {
                inputParameterWindow.SetActive(parameter);
            }

            if (modelManager != null)
            {
                modelManager.SetActive(mode);
            }

        }

        /// <summary>
        /// Built on first use only; later calls return without changes, and the window's handler is
        /// attached once.
        /// </summary>
        private void CreateInputParameterWindow()
        {
            if (inputParameterWindow == null)
            {
                //克隆输入参数窗口
                inputParameterWindow = Instantiate(inputWindow, new Vector3(621, -325, 0), Quaternion.identity) as GameObject;
                if (left != null)
                {
                    inputParameterWindow.transform.parent = left.transform;
                }
                // Setting transform.parent keeps world scale, so local scale is reset to one after
                // re-parenting.
                inputParameterWindow.transform.localScale = Vector3.one;
                // The position given to Instantiate is in world space; the local position under
                // Left is set here.
                inputParameterWindow.transform.localPosition = new Vector3(700, -325, 0);
                //监听事件
                inputParameterWindow.GetComponent<InputParameterManager>().sendPointToManager += getPoint;
            }
        }
        void Update()
        {
            // Each frame with no selection, the first entry of buttonAtlase ("DrawByMode") is
            // clicked if Left contains it.
            if (currentType == null && left != null)
            {
                Transform go = left.gameObject.transform.Find(buttonAtlase[0]);
                if (go != null)
                {
                    ClickGameObj(go.gameObject);
                }
            }
            
        }

        //输入点集合
        public void getPoint(List<Vector3> list)
        {
            // The list is stored as received, so SpaceData keeps any height passed in z.
            SpaceData.Instance.Point3 = list;

            if (!isDrawByMode)
            {
                // The stroke and walls use a copy with z set to 0.01. For example, the typed-input
                // corner (-2, 2.4, 3.5) becomes (-2, 2.4, 0.01).
                List<Vector3> tempList = new List<Vector3>();
                for (int index = 0; index < list.Count; index++)
                {
                    tempList.Add(new Vector3(list[index].x, list[index].y, 0.01f));
                }
                drawLine.Stroke(tempList);
                verticalPlan = CreateSpaces.Instance.spaceMan.CreateVerticalPlan(tempList);

                // Needs at least three points. Complete appears once either of the first two edges
                // is longer than 1; a 6000 mm typed length gives a 6-unit first edge.
                if (Vector3.Distance(list[0], list[1]) > 1f || Vector3.Distance(list[1], list[2]) > 1f)
                {
                    if (!complete.activeSelf)
                    {
                        complete.SetActive(true);
                    }
                }
            }
            else //模板绘制
            {
                // Template points end drawing at once. All panels are hidden and drawComplete
                // runs, which ignores its argument.
                SetActive(false, false, false);
                drawComplete(complete);
            }
        }

        /// <summary>
        ///  重置面板
        /// </summary>
        public void resetDrawRoom()
        {
            // Unity's bool test is false both for a missing plan and for one already destroyed, so
            // a repeated call does nothing.
            if (verticalPlan)
            {
                Destroy(verticalPlan);
            }

        }

        /// <summary>
        /// On a left press, a ray is cast from the UI camera. If it hits nothing, or hits an object
        /// that is neither "PlaneBall" nor on layer 5, PlaneMove is added to the main camera. This
        /// only happens while Complete is visible and no PlaneMove exists; every other press, and
        /// every release, removes it.
        /// </summary>
        private void moveCameral()
        {

            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit);
                if (hit.collider == null || ((hit.collider.gameObject.name != "PlaneBall") && (hit.collider.gameObject.layer != 5)))
                {
                    if (Camera.main.gameObject.GetComponent<PlaneMove>() == null && complete.activeSelf)
                    {
                        Camera.main.gameObject.AddComponent<PlaneMove>();
                    }
                    else
                    {
                        removePlaneMove();
                    }
                }
                else
                {
                    removePlaneMove();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                removePlaneMove();
            }

        }

        /// <summary>
        /// Removes the camera's PlaneMove component if there is one.
        /// </summary>
        private void removePlaneMove()
        {
            if (Camera.main.gameObject.GetComponent<PlaneMove>() != null)
            {
                Destroy(Camera.main.gameObject.GetComponent<PlaneMove>());
            }
        }

        /// <summary>
        /// Runs while an object tagged "drawBall" is dragged and walls exist. It nudges the main
        /// camera by 0.01 when the mouse is within 30 pixels of a screen edge.
        /// </summary>
        private void moveCameralForDraw(GameObject go)
        {
            int edge = 30;
            float value = 0.01f;
            if (go.tag == "drawBall" && verticalPlan != null)
            {
                Vector3 pos = Camera.main.transform.position;
                // For example, on a 1920-pixel screen a mouse x of 1890 or more moves the camera
                // right.
                if (Input.mousePosition.x >= Screen.width - edge)
                {
                    pos += Vector3.right * value;
                }
                else if (Input.mousePosition.x < edge)
                {
                    pos += Vector3.left * value;
                }

                // Near the bottom edge the camera moves up, and near the top edge it moves down.
                if (Input.mousePosition.y < edge)
                {
                    pos += Vector3.up * value;
                }
                else if (Input.mousePosition.y > Screen.height - edge)
                {
                    pos += Vector3.down * value;
                }
                Camera.main.transform.position = pos;



            }
        }



    }
}
