/*
 * Box-selects scene objects with the mouse. A press starts a screen rectangle, OnPostRender draws
 * it with GL, and on release every candidate in targetObj whose projected position falls inside it
 * joins currentObj, is outlined and brings up a batch menu. The menu actions delete, mirror, copy,
 * move or rotate the selection. Moving and rotating first parent the objects under a temporary
 * "Group" object, and Dissolve returns them to the room root. The flags isPitck (selection shown)
 * and isMove (group active) decide in Update whether a press keeps, cancels or replaces the
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.UI;
using CS.UI.Logic;
using CS.CreateSpace.Space;
using CS.Drag;
using CS.BRATALIN;
using DevelopEngine;

namespace CS.Drag
{
    public class PickerView : MonoSingleton<PickerView>
    {

        public Color rectColor = Color.green;
        Material rectMat;
        private Vector3 start = Vector3.zero;
        /// <summary>
        /// Set between a press that starts a rectangle and its release; OnPostRender draws only
        /// while it is true.
        /// </summary>
        bool drawRectangle;
        private SelectObject selectObject;
        private RaycastHit hit;
        private Camera camera;
        /// <summary>
        /// Candidates for selection; checkSelection considers only these.
        /// </summary>
        [HideInInspector]
        public List<GameObject> targetObj = new List<GameObject>();// 目标物体
        /// <summary>
        /// The current selection; Dissolve, Delete and Finish empty it.
        /// </summary>
        [HideInInspector]
        public List<GameObject> currentObj = new List<GameObject>();
        private BatchRightMenu rightMenu;
        private GameObject menu;
        private ItemOperationLogic itemOper;
        private BatchCopy batchCopy;
        private GameObject group;
        /// <summary>
        /// True once the selection is grouped by Move or Rotate.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// True while a rectangle selection is shown with its menu.
        /// </summary>
        private bool isPitck;
        /// <summary>
        /// Records that Rotate hid the function menu, so CancleSelect shows it again.
        /// </summary>
        private bool isRotate;
        private string curType;
        public bool ISPITCK
        {
            get { return isPitck; }
        }
        public bool ISMOVE
        {
            get { return isMove; }
        }

        Ranging range;
        [HideInInspector]
        private bool thisState;

        private GameObject Top;
        private GameObject uiRoot;
        private GlobalButtonManger gloButton;

        public bool ThisState
        {
            set
            {
                // Turning the picker off first cancels any selection, so no outline, group or menu
                // is left behind.
                if (!value)
                {
                    CancleSelect();
                }
                thisState = value;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Scene objects are found by name once; Start must run before Update uses range, menu
            // or gloButton.
            uiRoot = GameObject.Find("UI Root");
            Top = TransformHelper.FindChild(uiRoot.transform, "Top").gameObject;
            gloButton = Top.GetComponent<GlobalButtonManger>();

            range = Camera.main.GetComponent<Ranging>();
            itemOper = new ItemOperationLogic();
            camera = Camera.main;
            // Material for the GL rectangle; HideAndDontSave keeps it out of the hierarchy and out
            // of saved scenes.
            rectMat = new Material(Shader.Find("Sprites/Default"));
            rectMat.hideFlags = HideFlags.HideAndDontSave;
            rectMat.shader.hideFlags = HideFlags.HideAndDontSave;
            selectObject = Camera.main.GetComponent<SelectObject>();

            if (rightMenu == null)
            {
                GameObject prefab = Resources.Load("BRATALIN/BatchRightMenu") as GameObject;
                menu = NGUITools.AddChild(CommentData.Instance.UIROOT, prefab);
                // Tagging the menu as UI makes Update treat clicks on it as UI clicks, which do
                // not cancel the selection.
                TransformHelper.AddTagAll(SceneInfo.uiTag, menu);
                rightMenu = menu.GetComponent<BatchRightMenu>();

            }
            menu.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (thisState)
            {
                if (isPitck)
                {
                    // With a selection shown, a left press, or a right press while range is not
                    // drawing, clears it unless the ray hits a drag-tagged or UI-tagged object.
                    if (InputTool.Down || (Input.GetMouseButtonDown(1) && !range.isDraw))
                    {
                        if (UICamera.Raycast(Input.mousePosition, out hit))
                        {
                            if (hit.collider.gameObject.tag != SceneInfo.dragTag
                                && hit.collider.gameObject.tag != SceneInfo.uiTag)
                            {
                                CancleSelect();
                            }
                        }
                        else
                        {
                            CancleSelect();
                        }
                    }
                }

                if (InputTool.Down)
                {
                    if (UICamera.Raycast(Input.mousePosition, out hit))
                    {
                        // Layer 5 is Unity's built-in UI layer. Any hit there returns, so no
                        // rectangle starts; a hit that is not tagged UI also ends moving, outlines
                        // and the selection.
                        if (hit.collider.gameObject.layer == 5)
                        {
                            if (hit.collider.gameObject.tag != SceneInfo.uiTag)
                            {
                                if (isMove)
                                {
                                    isMove = false;
                                    Dissolve(group);
                                }
                                CancleContour();
                                menu.SetActive(false);
                                Finish();
                                isPitck = false;
                            }
                            return;
                        }
                        else if (hit.collider.gameObject.tag != SceneInfo.dragTag && isMove)
                        {
                            isMove = false;
                            Dissolve(group);
                        }
                        else if (hit.collider.gameObject.tag == SceneInfo.dragTag && isPitck)
                        {
                            return;
                        }
                    }
                    else if (isMove)
                    {
                        isMove = false;
                        Dissolve(group);

                    }


                    // A new rectangle starts only when no group is active, and it clears the old
                    // outline and menu first.
                    if (!isMove)
                    {
                        drawRectangle = true;
                        start = Input.mousePosition;
                        CancleContour();
                        menu.SetActive(false);
                        isPitck = false;
                    }
                }
                else if (InputTool.Up)
                {
                    if (drawRectangle)
                    {
                        drawRectangle = false;
                        checkSelection(start, Input.mousePosition);
                        if (currentObj.Count > 0)
                        {
                            Contour();
                            menu.SetActive(true);
                            rightMenu.Show(Input.mousePosition);
                            isPitck = true;
                        }

                    }

                }
            }
        }

        private void CancleSelect()
        {
            CancleContour();
            Dissolve(group);
            menu.SetActive(false);

            if (isRotate)
            {
                selectObject.funMenu.StopTween();
                StartCoroutine(selectObject.funMenu.show(true, 1));
                isRotate = false;
            }
        }

        void OnPostRender()
        {
            if (drawRectangle)
            {
                // The rectangle spans from the press position to the live mouse position.
                Vector3 end = Input.mousePosition;
                GL.PushMatrix();
                if (!rectMat) { return; }
                rectMat.SetPass(0);
                // Pixel matrix coordinates match Input.mousePosition, so screen positions can be
                // used as vertices directly.
                GL.LoadPixelMatrix();
                GL.Begin(GL.QUADS);
                // The fill uses alpha 0.1, and the outline below uses the full rectColor.
                GL.Color(new Color(rectColor.r, rectColor.g, rectColor.b, 0.1f));
                GL.Vertex3(start.x, start.y, 0);
                GL.Vertex3(end.x, start.y, 0);
                GL.Vertex3(end.x, end.y, 0);
                GL.Vertex3(start.x, end.y, 0);
                GL.End();

                GL.Begin(GL.LINES);
                GL.Color(rectColor);
                GL.Vertex3(start.x, start.y, 0);
                GL.Vertex3(end.x, start.y, 0);

                GL.Vertex3(end.x, start.y, 0);
                GL.Vertex3(end.x, end.y, 0);

                GL.Vertex3(end.x, end.y, 0);
                GL.Vertex3(start.x, end.y, 0);

                GL.Vertex3(start.x, end.y, 0);
                GL.Vertex3(start.x, start.y, 0);
                GL.End();
                GL.PopMatrix();
            }
        }

        /// <summary>
        ///  恢复移动
        /// </summary>
        public void RecoveryMove()
        {
            CancleContour();
            Dissolve(group);
            menu.SetActive(false);
        }

        private void checkSelection(Vector3 start, Vector3 end)
        {
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;

            // Sorts the two corners into min and max, so a drag in any direction gives the same
            // box.
            if (start.x > end.x)
            {
                min.x = end.x; max.x = start.x;
            }
            else
            {
                min.x = start.x; max.x = end.x;
            }
            if (start.y > end.y)
            {
                min.y = end.y; max.y = start.y;
            }
            else
            {
                min.y = start.y; max.y = end.y;
            }
            foreach (GameObject item in targetObj)
            {
                Vector3 screenPoint = camera.WorldToScreenPoint(item.transform.position);
                // The screen point's z is the distance in front of the camera, so objects behind
                // it or beyond the far plane are skipped even when x and y fall inside.
                if (screenPoint.x < min.x || screenPoint.x > max.x || screenPoint.y < min.y || screenPoint.y > max.y || screenPoint.z < camera.nearClipPlane || screenPoint.z > camera.farClipPlane)
                {
                    // The selection is updated rather than rebuilt: targets outside are removed,
                    // targets inside are added once, and anything in currentObj that is not a
                    // target stays.
                    currentObj.Remove(item);
                }
                else
                {
                    if (!currentObj.Contains(item))
                    {
                        currentObj.Add(item);
                    }
                }
            }
        }


        /// <summary>
        /// 建立组
        /// </summary>
        public GameObject Group()
        {

            // Group does not store its result in group; Move and Rotate assign it, and Mirror
            // keeps it local.
            if (group != null)
            {
                return group;
            }

            GameObject point = new GameObject();
            // A single object's position becomes the group's pivot. Assigning transform.parent
            // keeps world positions, so the objects do not move when parented.
            if (currentObj.Count == 1)
            {
                point.transform.position = currentObj[0].transform.position;
            }
            for (int i = 0; i < currentObj.Count; i++)
            {
                currentObj[i].transform.parent = point.transform;
            }
            point.name = "Group";
            point.AddComponent<Group>();
            if (currentObj.Count > 1)
            {
                PositionHelp.SetCentral(point.transform);
            }
            point.transform.parent = RoomInfo.instance.Root.transform;

            return point;
        }

        public void Dissolve(GameObject target)
        {
            // Every selected object loses its outline and goes back under the room root before the
            // selection is cleared.
            for (int i = 0; i < currentObj.Count; i++)
            {
                if (currentObj[i] != null)
                {
                    Contours.Instance.No(currentObj[i]);
                    currentObj[i].transform.parent = RoomInfo.instance.Root.transform;
                }
            }
            currentObj.Clear();
            // A passed target is destroyed; with null, the stored group is destroyed and the field
            // reset.
            if (target != null)
            {
                GameObject.Destroy(target);
                target = null;
            }
            else
            {
                GameObject.Destroy(group);
                group = null;
            }
        }
        /// <summary>
        /// 显示轮廓
        /// </summary>
        public void Contour()
        {
            for (int i = 0; i < currentObj.Count; i++)
            {
                Contours.Instance.Yes(currentObj[i]);
            }
        }

        public void CancleContour()
        {
            // Leaves currentObj as it is; it only hides outlines, ends moving, hides the menu and
            // re-enables the global buttons.
            for (int i = 0; i < currentObj.Count; i++)
            {
                Contours.Instance.No(currentObj[i]);
            }
            isMove = false;
            menu.SetActive(false);
            gloButton.enabled = true;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public void Delete()
        {
            // Takes objects from the front until none remain, clearing each outline before
            // ItemOperationLogic.Delete receives the object.
            while (currentObj.Count > 0)
            {
                Contours.Instance.No(currentObj[0]);
                itemOper.Delete(currentObj[0]);
                currentObj.RemoveAt(0);
            }
            menu.SetActive(false);
        }

        /// <summary>
        /// 批量镜像
        /// </summary>
        public void Mirror()
        {
            // The selection is grouped so itemOper.Mirror acts on one parent. World scales are
            // recorded before that call and positions after it, and Dissolve then releases the
            // objects and empties currentObj.
            GameObject mirrorGroup = Group();

            Vector3[] itemScale = new Vector3[currentObj.Count];
            for (int i = 0; i < currentObj.Count; i++)
            {
                    itemScale[i] = currentObj[i].transform.lossyScale;             
            }

            Vector3[] posiition = new Vector3[currentObj.Count];
            itemOper.Mirror(mirrorGroup);
            for (int i = 0; i < currentObj.Count; i++)
            {              
                posiition[i] = currentObj[i].transform.position;
            }
            Dissolve(mirrorGroup);

            for(int i =0;i<currentObj.Count;i++)
            {
                   currentObj[i].transform.position = posiition[i];
            }

            for (int i = 0; i < currentObj.Count; i++)
            {
                    itemScale[i].x = itemScale[i].x * -1;
                    currentObj[i].transform.localScale =itemScale[i];                
            }
            Finish();           
        }

        /// <summary>
        ///  批量复制
        /// </summary>
        public void BatchCopy()
        {

            if(currentObj.Count <= 0)
            {
                return;
            }
            if (batchCopy == null)
            {
                // The copy panel is loaded once and then reused by reactivating it; it gets the UI
                // tag for the same click check as the menu.
                GameObject obj = Resources.Load("BRATALIN/BacthCopy") as GameObject;
                batchCopy = NGUITools.AddChild(CommentData.Instance.UIROOT, obj).GetComponent<BatchCopy>();
                TransformHelper.AddTagAll(SceneInfo.uiTag, batchCopy.gameObject);
            }
            else
            {
                batchCopy.gameObject.SetActive(true);
            }
            batchCopy.BatchSetCopyTarget(currentObj);
            menu.SetActive(false);
        }

        /// <summary>
        /// 批量移动
        /// </summary>
        public void Move()
        {
            // While isMove is set, a press that hits nothing or an object that is not drag-tagged
            // dissolves the group, except a press on a UI-layer object tagged UI.
            group = Group();
            isMove = true;
            menu.SetActive(false);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        public void Rotate()
        {
            group = Group();
            // The function menu is hidden here and isRotate is set, so CancleSelect can stop its
            // tween and show it again.
            selectObject.funMenu.SetRotate(group);
            StartCoroutine(selectObject.funMenu.show(false, 0));
            menu.SetActive(false);
            isMove = true;
            isRotate = true;
        }

        public void Finish()
        {
            // Forgets the selection without touching outlines or parents.
            currentObj.Clear();
            menu.SetActive(false);
        }

        public void Empty()
        {
            Finish();
            // Also drops every candidate, so nothing can be picked until targetObj is filled
            // again.
            this.targetObj.Clear();
        }
    }
}
