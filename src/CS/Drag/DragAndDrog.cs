/*
 * Drags scene items with the mouse, frame by frame from Update. A press on a drag-tagged collider
 * picks the item, fixes its screen depth and grab offset, and chooses a movement mode from its
 * data; each move frame then shifts it in that mode, and release settles it. Wall items with depth
 * are lifted out along their forward and set back on release, and not-edited IMPLANT items are
 * lowered and raised by half their height. In both cases their box leaves and rejoins the wall or
 * ceiling box list and the opening is rebuilt. The fields data, target, wide and currBox carry
 * state from press to release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CS.Data.Left;
using CS.Space.Info;
using CS.CreateSpace.Space;
using CS.UI.Right.LookType;
using DevelopEngine;

namespace CS.Drag
{
    /// <summary>
    /// 物体的拖拽.
    /// </summary>
    public class DragAndDrog : MonoBehaviour
    {
        /// <summary>
        /// Set on every press by GetTarget and null when the press missed; later steps reuse it
        /// until the next press.
        /// </summary>
        public GameObject target;
        /// <summary>
        /// True from a press that picked a target until release, or until a free drag of an edited
        /// item is refused.
        /// </summary>
        private bool startMove;
        /// <summary>
        /// isPopup marks a wall item to lift on its first move; isPopupMove marks that it was
        /// lifted and must be set back on release.
        /// </summary>
        private bool isPopup;
        private bool isPopupMove;
        /// <summary>
        /// Same pair for not-edited IMPLANT items, which are lowered instead of lifted.
        /// </summary>
        private bool ceilingIsPopup;
        private bool ceilingIsPopupMove;
        /// <summary>
        /// Set when a depth wall item is picked in 2D, so release rebuilds its wall opening.
        /// </summary>
        private bool burrow2D;
        private Vector3 screenPosition;
        private Vector3 offset;
        public DragDirection dragDir;
        private Vector3 targetWorldPosition;
        private SelectObject selectObject;
        private Ray ray;
        private RaycastHit hit;
        private Scene3D scene;
        /// <summary>
        /// Data of the picked item, set in SelectMoveDirection and cleared on release.
        /// </summary>
        private ProduceItemData data;
        private WallInfo wallInfo;
        private float recoedX;
        private float recoedZ;
        private GameObject currObj;
        /// <summary>
        /// Read from config section speed, name distanceSpeed; it scales the per-frame input
        /// offsets in 3D and wall drags.
        /// </summary>
        private float moveSpeed;
        private float wallMoveSpeed2D;
        /// <summary>
        /// Helper placed at the camera with only the camera's yaw, so free 3D drags move on the
        /// ground relative to the view.
        /// </summary>
        private GameObject followTarget;
        /// <summary>
        /// Overwritten in Start, so any inspector value is replaced.
        /// </summary>
        public LayerMask myLayer;
        private float offsetX;
        private float offsetY;
        private ModelAstrict modelAstrict;
        private CeilingInfo ceilingInfo;
        /// <summary>
        /// Previous cursor position stored as (x, 0, y), so screen motion can be compared with
        /// world directions on the x-z plane.
        /// </summary>
        private Vector3 lastPoint;
        private Vector3 nextPoint;
        private Vector3 mouseVector;
        private Vector3 targetLeft;
        private float left;
        private Vector3 currentPosition;
        /// <summary>
        /// Lift distance computed by Popup and reused by Reply, so the item returns by the same
        /// amount.
        /// </summary>
        private float wide;
        /// <summary>
        /// Box child removed from the wall's box list on lift and re-added on reply; null when
        /// nothing was lifted.
        /// </summary>
        private Transform currBox;
        void Start()
        {
            moveSpeed = ConfigData.instance.GetFloat("speed", "distanceSpeed");
            scene = new Scene3D();
            modelAstrict = new ModelAstrict();
            selectObject = Camera.main.GetComponent<SelectObject>();
            followTarget = new GameObject();
            followTarget.name = "floowTarget";
            wallMoveSpeed2D = 0.01f;
            // Every layer except the ceiling layer and the four wall layers, so the floor linecast
            // in DetectionCollision ignores them.
            myLayer = ~((1 << SceneInfo.ceilingLayer) | (1 << SceneInfo.oneWallLayer) | (1 << SceneInfo.twoWallLayer) | (1 << SceneInfo.threeWallLayer) | (1 << SceneInfo.fourWallLayer));
        }

        void Update()
        {
            GameObjectDragAndDrog();
        }
		/// <summary>
		/// 物体拖拽.
		/// </summary>
        private void GameObjectDragAndDrog()
        {
            if (InputTool.Down)
            {
                target = GetTarget();
                if (target != null)
                {
                    // Outside picker mode a press only starts a drag on the item already selected
                    // by SelectObject. The early return also skips the release and move handling
                    // for that frame.
                    if (!MonoSingleton<PickerView>.Instance.ISPITCK && target != selectObject.Target)
                    {
                        return;
                    }
                    screenPosition = Camera.main.WorldToScreenPoint(target.transform.position);
                    // Offset between the item and the cursor's world point at the item's depth,
                    // used by the 2D free drag.
                    offset = target.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z));
                    dragDir = SelectMoveDirection(target);
                    startMove = true;
                    lastPoint = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);             
                }
            }

            // Release is handled before Move, so on a release frame startMove is already false and
            // no move is applied.
            if (InputTool.Up)
            {
                MouseUp();
            }
            Move();
        }
        private void MouseUp()
        {
            if (startMove)
            {
                startMove = false;
                // Items with isEdit set are not added to modelAstrict.
                if (data != null && data.isEdit == false)
                {
                    modelAstrict.AddModel(target, this.data);
                }
                // Only one restore runs: a lifted wall item first, else a lowered ceiling item,
                // else a 2D wall rebuild.
                if (isPopupMove == true)
                {
                    StartCoroutine(Reply(data));
                    isPopupMove = false;
                }
                else if (ceilingIsPopupMove)
                {
                    StartCoroutine(CeilingReply(data));
                    ceilingIsPopupMove = false;
                }else if (burrow2D == true)
                {
                    burrow2D = false;
                    scene.RestartBurrow(data.belongWall, data);
                }
                // A press let go without moving never lifted the item, so its lift is not kept for
                // the next drag.
                isPopup = false;
                ceilingIsPopup = false;

                // Runs even when nothing was lifted; it returns early for items without ItemData.
                DetectionCollision(target);
                currBox = null;
                data = null;

            }
        }
        private void Move()
        {
            if (startMove && InputTool.Move)
            {
                // On the first move frame the item is lifted or lowered once; the flag is cleared
                // there, so this happens only once per drag.
                if (isPopup)
                {
                    DoorsAndWindowsMove();
                }
                else if (ceilingIsPopup)
                {
                    CeilingItemPopup();
                }
                switch (dragDir)
                {
                    case DragDirection.free:
                        // Edited items are not dragged freely; startMove is cleared so later move
                        // frames do nothing.
                        if (data != null && data.isEdit)
                        {
                            MessageTool.Prompted("请使用菜单编辑吊顶");
                            startMove = false;
                            return;
                        }

                        if (MonoSingleton<LookTypeSwitch>.Instance.CurrentLookType == "2D")
                        {

                            currentPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z)) + offset;
                            targetWorldPosition = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z);
                            // The item's own height is kept, so the 2D drag only moves it across
                            // the floor plane.
                            targetWorldPosition.y = target.transform.position.y;
                            target.transform.position = targetWorldPosition;
                        }
                        else
                        {
                            offsetX = InputTool.XDisOffset;
                            offsetY = InputTool.YDisOffset;

                            // The offsets are applied in followTarget's frame, so XDisOffset moves
                            // along the camera's horizontal right and YDisOffset along its
                            // flattened forward.
                            followTarget.transform.position = Camera.main.transform.position;
                            followTarget.transform.rotation = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0);
                            target.transform.Translate(new Vector3(offsetX * moveSpeed, 0, offsetY * moveSpeed), followTarget.transform);
                        }
                        break;
                    case DragDirection.wallLeftRight:
                        if (MonoSingleton<LookTypeSwitch>.Instance.CurrentLookType == "2D")
                        {

                            nextPoint = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);
                            mouseVector = nextPoint - lastPoint;
                            // World direction of the item's local left, taken from the point one
                            // unit to its left.
                            targetLeft = target.transform.TransformPoint(Vector3.left);

                            // Cosine between that direction and the cursor motion. Above 0.8 the
                            // motion lies within about 37 degrees of the wall axis; more sideways
                            // motion is ignored. For example, 50 pixels of matching motion moves
                            // the item 50 × 0.01 = 0.5 units left.
                            left = Vector3.Dot((targetLeft - target.transform.position).normalized, mouseVector.normalized);

                            if (left > 0.8f && left <= 1)
                            {
                                // Moves along the item's own left or right, the axis the test above
                                // uses, so the item stays on its wall.
                                target.transform.Translate(Vector3.left * mouseVector.magnitude * wallMoveSpeed2D, UnityEngine.Space.Self);

                            }
                            else if (left < -0.8f && left >= -1)
                            {
                                target.transform.Translate(Vector3.right * mouseVector.magnitude * wallMoveSpeed2D, UnityEngine.Space.Self);

                            }
                            // lastPoint only advances here, so each frame measures motion since
                            // the previous 2D wall move frame.
                            lastPoint = nextPoint;

                        }
                        else
                        {
                            // Outside 2D the horizontal input offset moves the item along its own
                            // left-right axis, keeping it on its wall.
                            target.transform.Translate(Vector3.left * InputTool.XDisOffset * moveSpeed, UnityEngine.Space.Self);
                        }
                        break;

                    case DragDirection.wallFree:

                        // Moves on the item's own x-y plane, the face of its wall.
                        target.transform.Translate(new Vector3(-InputTool.XDisOffset * moveSpeed, InputTool.YDisOffset * moveSpeed, 0), UnityEngine.Space.Self);

                        break;

                }
            }
        }

        /// <summary>
        /// Returns null unless the UI camera ray hits a collider tagged as draggable. In picker
        /// mode it also tells PickerView to move and picks the hit's parent by FindParent.
        /// Otherwise it picks the parent that carries item data.
        /// </summary>
        private GameObject GetTarget()
        {
            if (UICamera.Raycast(Input.mousePosition, out hit) && hit.collider.tag == SceneInfo.dragTag)
            {

                if (MonoSingleton<PickerView>.Instance.ISPITCK)
                {
                    MonoSingleton<PickerView>.Instance.Move();
                    return TransformHelper.FindParent(hit.collider.gameObject);
                }
                else
                {
                    return TransformHelper.FindDataParent(hit.collider.gameObject);
                }
            }
            return null;
        }

        /// <summary>
        /// Also stores data and, for wall items, wallInfo, which later steps rely on; items without
        /// ItemData drag freely and leave data untouched. Wall items with depth slide along the
        /// wall and are marked for lifting in Roam view or for a rebuild in 2D, while other wall
        /// items move on the wall face. A not-edited IMPLANT item keeps free movement but is marked
        /// for lowering.
        /// </summary>
        private DragDirection SelectMoveDirection(GameObject target)
        {
            DragDirection dir = DragDirection.free;

            if (target.GetComponent<CS.Data.ItemData>() == null)
            {
                return dir;
            }
            data = target.GetComponent<CS.Data.ItemData>().data;

            if (data.tag == SceneInfo.wallTag)
            {
                wallInfo = data.belongWall.GetComponent<WallInfo>();

                if (data.depth)
                {
                    dir = DragDirection.wallLeftRight;
                    if (MonoSingleton<LookTypeSwitch>.Instance.CurrentLookType == "Roam")
                    {
                        isPopup = true;
                    }
                    if (MonoSingleton<LookTypeSwitch>.Instance.CurrentLookType == "2D")
                    {
                        burrow2D = true;
                    }
                }
                else
                {
                    dir = DragDirection.wallFree;
                }
            }else if (data.modelType == ModelType.IMPLANT && !data.isEdit)
            {
                ceilingIsPopup = true;
            }
            return dir;
        }

        private void DoorsAndWindowsMove()
        {
            // Already true when called from Move; it starts the lift and hands over to the restore
            // flag.
            if (InputTool.Move)
            {
                StartCoroutine(Popup(data));
                isPopup = false;
                isPopupMove = true;
            }
        }

        IEnumerator Popup(ProduceItemData item)
        {
            // Lifts the item out of its wall along its own forward by its scaled depth, for example
            // meshSize.z 0.2 at scale 1.5 gives 0.3. Reply moves it back by the same stored wide.
            wide = item.meshSize.z * target.transform.lossyScale.z;
            target.transform.Translate(Vector3.forward * wide, UnityEngine.Space.Self);
            RidTarget();
            // The wall opening is rebuilt one frame later, after the lift and the box removal.
            yield return null;
            scene.RestartBurrow(item.belongWall, item);
        }

        IEnumerator Reply(ProduceItemData item)
        {
            // Moves back by the wide stored at lift time.
            target.transform.Translate(Vector3.back * wide, UnityEngine.Space.Self);
            ReplyTarget();
            yield return null;
            scene.RestartBurrow(item.belongWall, item);
        }

        private void RidTarget()
        {
            if (target != null)
            {
                // currBox is kept so ReplyTarget can add the same box back.
                currBox = target.transform.FindChild(SceneInfo.boxName);
                wallInfo.boxCube.Remove(currBox);
            }
        }

        private void ReplyTarget()
        {
            // Nothing is re-added when no box was removed.
            if (currBox != null)
            {

                wallInfo.boxCube.Add(currBox);
            }
        }


        private void CeilingItemPopup()
        {
            // Move only calls this when ceilingIsPopup is set.
            if (!ceilingIsPopup)
            {
                return;
            }
            if (InputTool.Move)
            {
                ceilingIsPopup = false;
                StartCoroutine(CeilingPopup(data));
                ceilingIsPopupMove = true;
            }

        }

        IEnumerator CeilingPopup(ProduceItemData item)
        {
            // Half the item's height at its local scale; for example, meshSize.y 0.4 at scale 1
            // lowers it by 0.2. CeilingReply raises it by the same formula.
            float height = (item.meshSize.y * target.transform.localScale.y) / 2;
            Vector3 temp = target.transform.position;
            temp.y -= height;
            target.transform.position = temp;
            // The item is moved first; one frame later its box leaves the ceiling list and the
            // ceiling opening is rebuilt.
            yield return null;
            CeilingRidTarget();
            scene.CeilingBurrow();
        }

        IEnumerator CeilingReply(ProduceItemData item)
        {
            float height = (item.meshSize.y * target.transform.localScale.y) / 2;
            Vector3 temp = target.transform.position;
            temp.y += height;
            target.transform.position = temp;
            yield return null;
            CeilingReplyTarget();
            scene.CeilingBurrow();
        }

        private void CeilingRidTarget()
        {

            // The CeilingInfo is found once and cached for later calls.
            if (ceilingInfo == null)
            {
                ceilingInfo = FindObjectOfType<CeilingInfo>();
            }
            ceilingInfo.boxCube.Remove(target.transform.FindChild(SceneInfo.boxName).gameObject);
        }

        private void CeilingReplyTarget()
        {

            if (ceilingInfo == null)
            {
                ceilingInfo = FindObjectOfType<CeilingInfo>();
            }
            ceilingInfo.boxCube.Add(target.transform.FindChild(SceneInfo.boxName).gameObject);
        }

        /// <summary>
        /// Settles an item after release. IMPLANT items only trigger a ceiling rebuild, floor
        /// decorations are dropped onto what lies under them, and other items are left as they are.
        /// </summary>
        public void DetectionCollision(GameObject target)
        {
            if (target == null || target.GetComponent<CS.Data.ItemData>() == null)
            {
                return;
            }
            ProduceItemData proItem = target.GetComponent<CS.Data.ItemData>().data;

            if (proItem.modelType == ModelType.IMPLANT)
            {
                scene.CeilingBurrow();
                return;
            }
            if (proItem.tag == SceneInfo.floorTag && proItem.produceType == "decoration")
            {
                RaycastHit hit;

                Vector3 linePos = target.transform.position;
                Vector3 max = new Vector3(linePos.x, linePos.y + 3.5f, linePos.z);
                Vector3 min = new Vector3(linePos.x, linePos.y - 3.5f, linePos.z);

                // The item's own mesh colliders are off during the linecast, so it does not hit
                // itself.
                SetTargetCollisionState(target, false);
                // Casts from 3.5 above to 3.5 below the pivot; with no hit in that span the
                // position and parent stay unchanged.
                if (Physics.Linecast(max, min, out hit, myLayer))
                {
                    // Puts the pivot half the scaled height above the hit, so a centred mesh rests
                    // on the surface; meshSize.y 0.5 at scale 2 gives 0.5 above.
                    target.transform.position = new Vector3(hit.point.x, hit.point.y + (proItem.meshSize.y * target.transform.lossyScale.y) / 2, hit.point.z);
                    if (hit.collider.tag == SceneInfo.dragTag)
                    {
                        ProduceItemData parentItem = TransformHelper.FindDataParent(hit.collider.gameObject).GetComponent<CS.Data.ItemData>().data;
                        // Landing on another item parents to it, so it moves with that item,
                        // unless that item is a carpet. Carpets and non-draggable surfaces parent
                        // to the room root.
                        if (parentItem.modelType != ModelType.CARPET)
                        {
                            target.transform.parent = TransformHelper.FindDataParent(hit.collider.gameObject).transform;
                        }
                        else
                        {
                            target.transform.parent = RoomInfo.instance.Root.transform;

                        }
                    }
                    else
                    {
                        target.transform.parent = RoomInfo.instance.Root.transform;
                    }

                }
                // A pending child rotation is applied once as Euler angles and then cleared.
                if (proItem.isChildRotate)
                {
                    target.transform.rotation = Quaternion.Euler(proItem.rotate);
                    proItem.isChildRotate = false;
                }

                SetTargetCollisionState(target, true);
            }
        }

        private void SetTargetCollisionState(GameObject obj, bool show)
        {
            // Sets every MeshCollider on the item and its children to the same state, whatever
            // each one was before.
            MeshCollider[] mcArr = obj.transform.GetComponentsInChildren<MeshCollider>();
            for (int i = 0; i < mcArr.Length; i++)
            {
                mcArr[i].enabled = show;
            }

        }




        public void CeilingItem(GameObject target)
        {
            if (target == null || target.GetComponent<CS.Data.ItemData>() == null)
            {
                return;
            }
            ProduceItemData proItem = target.GetComponent<CS.Data.ItemData>().data;

        }
    }
}
