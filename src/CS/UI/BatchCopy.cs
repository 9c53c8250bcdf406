/*
 * Previews, then performs, repeated copies of one selected object or of a multi-selection along
 * one of four directions, using dashed boxes instantiated from a cube prefab. SetCopyTarget or
 * BatchSetCopyTarget picks the mode and resets count and interval, and later count or interval
 * edits, drags on the interval label and the direction buttons rebuild the boxes. In single mode
 * the directions follow the target's own horizontal axes, using a helper transform turned toward
 * whichever axis faces the camera. In batch mode they follow world x and z, and each step clears
 * the whole selection's footprint. Confirming starts one ItemOperationLogic copy coroutine per box
 * at that box's position, then Cancel hides the panel and destroys the boxes. A rebuild destroys
 * the previous boxes (listGo in single mode, dic in batch mode) only after the limit checks pass.
 */
using System.Collections.Generic;
using UnityEngine;
using CS.UI.Logic;
using CS.Data.Left;
using CS.Data;
using CS.UI;
using CS.Drag;
using CS.Scene;
using CS.UI.Right.LookType;
using CS.CreateSpace.Space;
using DevelopEngine;

namespace CS.UI
{
    public class BatchCopy : MonoBehaviour // 批量复制面板
    {
        private UIInput mInterval;    // 间隔
        private UIInput mNumber;      // 数量
        private UIButton mAffirm;     // 生成--批量复制

        public ItemOperationLogic itemOper;
        private GameObject cancel;

        UIButton mFront;
        UIButton mBack;
        UIButton mLeft;
        UIButton mRight;

        private direction dir = direction.left;    //方向向上下左右

        /// <summary>
        /// Prefab loaded in Awake; every preview box is an instance of it, placed and scaled by
        /// LoadModelCube or BatchLoadModelCube.
        /// </summary>
        private GameObject modelCube;// 虚线克隆源
        /// <summary>
        /// Preview boxes of single mode in creation order; OnClickAffirm copies the target once per
        /// entry, at that entry's position.
        /// </summary>
        private List<GameObject> listGo; // 克隆内容

        /// <summary>
        /// BatchCreateDotted adds one key per selected object, so a selection holding the same
        /// object twice makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<GameObject, List<GameObject>> dic;// 批量复制字典(源：克隆集合)

        /// <summary>
        /// Both limits are checked before any old box is destroyed: a count above 20 or an interval
        /// beyond ±9000 only shows a prompt and leaves the current previews in place.
        /// </summary>
        private int maxNumber = 20;                //最大数量
        private float maxInterval = 9000f;         //最大间隔    

        private CopyMode copyMode = CopyMode.one;

        /// <summary>
        /// Set only by SetCopyTarget; single mode needs it, while batch mode works from batchObj.
        /// </summary>
        private Transform currTarget;               //复制的目标
        private float copyInterval;
        private int copyCount;
        /// <summary>
        /// Read from the single target's ItemData. CreateDotted and GetCorrespondingPosition take
        /// meshSize from it, and the front and back buttons check its tag and depth. SetCopyTarget
        /// leaves it unchanged when the new target has no ItemData.
        /// </summary>
        ProduceItemData data;
        /// <summary>
        /// Interval units added per unit of horizontal drag on the interval label.
        /// </summary>
        private float offsetSize = 10f;

        /// <summary>
        /// Selected objects in batch mode; BatchSetCopyTarget stores the caller's list itself, not
        /// a copy.
        /// </summary>
        List<GameObject> batchObj;
        private GameObject drag;

        /// <summary>
        /// Helper placed on the single target and turned to face one of its horizontal axes;
        /// CreateDotted measures all four directions from it.
        /// </summary>
        private Transform frontTran;
        #region 方向计算
        private Transform cameraTran;
        /// <summary>
        /// The target's horizontal axes in the order -right, right, forward, -forward. Index 0 or 1
        /// makes a step use the mesh's x size, and 2 or 3 its z size.
        /// </summary>
        private Vector3[] targetDir;
        #endregion

        /// <summary>
        /// Group made through PickerView the first time batch previews are built while it is null,
        /// and dissolved by Cancel.
        /// </summary>
        private GameObject TempGroup;

        void Awake()
        {
            listGo = new List<GameObject>();
            batchObj = new List<GameObject>();
            dic = new Dictionary<GameObject, List<GameObject>>();
            mInterval = TransformHelper.FindChild(transform, "Input_Interval").GetComponent<UIInput>();
            mNumber = TransformHelper.FindChild(transform, "Input_Number").GetComponent<UIInput>();
            mAffirm = TransformHelper.FindChild(transform, "Button_affirm").GetComponent<UIButton>();

            mFront = TransformHelper.FindChild(transform, "front").GetComponent<UIButton>();
            mBack = TransformHelper.FindChild(transform, "back").GetComponent<UIButton>();
            mLeft = TransformHelper.FindChild(transform, "left").GetComponent<UIButton>();
            mRight = TransformHelper.FindChild(transform, "right").GetComponent<UIButton>();
            drag = TransformHelper.FindChild(transform, "Label_interval").gameObject;

            modelCube = Resources.Load("BRATALIN/ModelCube") as GameObject;
            itemOper = new ItemOperationLogic();
            cancel = TransformHelper.FindChild(transform, "background").gameObject;

            // Defaults shown when the panel first loads: one copy, interval 100. Both target
            // setters restore them.
            mNumber.value = "1";
            mInterval.value = "100";

            // The helper is a new root object with unit scale, so TransformPoint(v) minus its
            // position is just v turned by its rotation.
            GameObject Go = new GameObject();
            Go.name = "fromt";
            frontTran = Go.transform;

            #region
            cameraTran = Camera.main.transform;
            targetDir = new Vector3[4];
            #endregion

            // Clicking the background closes the panel, dragging the interval label changes the
            // interval, and any edit of count or interval rebuilds the previews.
            if (cancel != null)
                UIEventListener.Get(cancel).onClick = Cancel;

            if (drag != null)
               UIEventListener.Get(drag).onDrag = OnClickDrag;

            if (mAffirm != null)
                EventDelegate.Add(mAffirm.onClick, OnClickAffirm);

            if (mNumber != null)
                EventDelegate.Add(mNumber.onChange, NumberOnchang);

            if (mInterval != null)
                EventDelegate.Add(mInterval.onChange, NumberOnchang);

            if (mFront != null)
                EventDelegate.Add(mFront.onClick, OnClickFront);

            if (mBack != null)
                EventDelegate.Add(mBack.onClick, OnClickBack);

            if (mLeft != null)
                EventDelegate.Add(mLeft.onClick, OnClickLeft);

            if (mRight != null)
                EventDelegate.Add(mRight.onClick, OnClickRight);
        }

        /// <summary>
        /// 生成按钮
        /// </summary>
        public void OnClickAffirm()                    // 生成
        {
            // Each box position is passed as a Vector3 value, so Cancel destroying the boxes
            // afterwards does not change where the copies go.
            if (copyMode == CopyMode.one)
            {
                if (listGo.Count <= 0)
                    return;
                if (currTarget == null)
                    return;
                MonoSingleton<PickerView>.Instance.CancleContour();
                for (int i = 0; i < listGo.Count; i++)
                {
                    // 每次生成一个虚拟框，则克隆一个新的对象
                    StartCoroutine(itemOper.BacthCopy(currTarget, listGo[i].transform.position));
                }
            }
            else
            {
                if (batchObj.Count <= 0)
                    return;
                MonoSingleton<PickerView>.Instance.CancleContour();
                // Each selected object is copied once per box in its own list, so 3 objects with
                // count 2 start 6 copy coroutines.
                foreach (GameObject key in dic.Keys)
                {
                    for (int i = 0; i < dic[key].Count; i++)
                    {
                        StartCoroutine(itemOper.BacthCopy(key.transform, dic[key][i].transform.position));
                    }
                }
            }

            // Hides the panel and destroys the preview boxes of the current mode.
            Cancel(null);
        }

        /// <summary>
        /// 设置复制目标
        /// </summary>
        /// <param name="target"></param>
        public void SetCopyTarget(GameObject target)
        {
            // Switches to single mode, resets direction, count and interval, then rebuilds through
            // NumberOnchang, which also places the helper transform.
            copyMode = CopyMode.one;
            currTarget = target.transform;
            if (target.GetComponent<ItemData>() != null)
            {
                data = target.GetComponent<ItemData>().data;
            }
            dir = direction.left;
            mNumber.value = "1";
            mInterval.value = "100";
            NumberOnchang();
        }

        public void BatchSetCopyTarget(List<GameObject> listTarget)
        {
            // A selection of one object uses single mode, so its directions follow the object's
            // own axes rather than world axes.
            if (listTarget.Count == 1)
            {
                SetCopyTarget(listTarget[0]);
                return;
            }
            copyMode = CopyMode.batch;
            batchObj = listTarget;
            dir = direction.left;
            mNumber.value = "1";
            mInterval.value = "100";
            NumberOnchang();
        }

        public void NumberOnchang()                   // 数量和间隔的改变事件
        {
            // Returns while a field is empty or holds only a minus sign, so a partly typed value
            // never reaches the parsers.
            if (mInterval.value == string.Empty || mNumber.value == string.Empty || mInterval.value == "-")
                return;
            copyInterval = float.Parse(mInterval.value);
            // A negative interval is replaced by 0, and this call builds no previews.
            if (copyInterval < 0)
            {
                mInterval.value = "0";
                return;
            }
            copyCount = int.Parse(mNumber.value);
            if (copyMode == CopyMode.batch)
            {
                BatchCreateDotted(batchObj, dir, copyInterval, copyCount);
            }
            else
            {
                // Because BatchSetCopyTarget keeps the caller's list, clearing batchObj here
                // empties that list as well.
                batchObj.Clear();
                // The helper is realigned only here, so in single mode the direction buttons reuse
                // the camera-facing axis found at the last count or interval change.
                SetFrontTransform(currTarget);
                CreateDotted(currTarget, dir, copyInterval, copyCount);
            }
        }


        public void Cancel(UnityEngine.GameObject go)
        {
            gameObject.SetActive(false);
            if (copyMode == CopyMode.one)
            {
                while (listGo.Count > 0)
                {
                    Destroy(listGo[0]);
                    listGo.RemoveAt(0);
                }
            }
            else
            {
                EmptyDic();
                MonoSingleton<PickerView>.Instance.Dissolve(TempGroup);
            }
        }

        public void OnClickFront()
        {
            // An object whose data has the wall tag and depth set is refused in this direction
            // with a prompt, and dir keeps its previous value.
            if (data != null && data.tag == SceneInfo.wallTag && data.depth == true)
            {
                MessageTool.Prompted("门窗无法向上复制");
                return;
            }
            dir = direction.front;
            if (copyMode == CopyMode.batch)
            {
                BatchCreateDotted(batchObj, dir, copyInterval, copyCount);
            }
            else
            {
                CreateDotted(currTarget, dir, copyInterval, copyCount);
            }
        }

        public void OnClickBack()
        {
            if (data != null && data.tag == SceneInfo.wallTag && data.depth == true)
            {
                MessageTool.Prompted("门窗无法向下复制");
                return;
            }
            dir = direction.back;
            if (copyMode == CopyMode.batch)
            {
                BatchCreateDotted(batchObj, dir, copyInterval, copyCount);
            }
            else
            {
                CreateDotted(currTarget, dir, copyInterval, copyCount);
            }
        }

        public void OnClickLeft()
        {
            // Left and right have no wall check, so any object can be copied sideways.
            dir = direction.left;
            if (copyMode == CopyMode.batch)
            {
                BatchCreateDotted(batchObj, dir, copyInterval, copyCount);
            }
            else
            {
                CreateDotted(currTarget, dir, copyInterval, copyCount);
            }
        }

        public void OnClickRight()
        {
            dir = direction.right;
            if (copyMode == CopyMode.batch)
            {
                BatchCreateDotted(batchObj, dir, copyInterval, copyCount);
            }
            else
            {
                CreateDotted(currTarget, dir, copyInterval, copyCount);
            }
        }

        public void OnClickDrag(UnityEngine.GameObject target, UnityEngine.Vector2 offset)
        {
            if (mInterval != null)
            {
                // Only horizontal drag counts: an offset.x of 3 adds 30 to the interval, which is
                // written back to the field as text.
                float offsetNum = offset.x * offsetSize;
                float intervalNum = float.Parse(mInterval.value);

                if (offsetNum != 0)
                {
                    mInterval.value = (intervalNum += offsetNum).ToString();
                }
            }
        }


        /// <summary>
        /// 创建虚拟框
        /// </summary>
        /// <param name="target">要克隆的目标对象</param>
        /// <param name="dir">方向指向的方向</param>
        /// <param name="interval">生成的虚拟框之间的间隔</param>
        /// <param name="number">生成虚拟框的数量</param>
        public void CreateDotted(Transform target, direction dir, float interval, int number)
        {
            // Returns before touching the existing previews when there is no target or a limit is
            // exceeded.
            if (target == null)
                return;
            if (interval > maxInterval || interval < -maxInterval)
            {
                MessageTool.Prompted("超出最大间隔");
                return;
            }
            if (number > maxNumber)
            {
                MessageTool.Prompted("超出最大数量");
                return;
            }
            #region 步骤一：
            while (listGo.Count > 0) // 销毁之前克隆的虚拟图形
            {
                Destroy(listGo[0]);
                listGo.RemoveAt(0);
            }
            #endregion

            #region 步骤二：
            // The interval is converted to scene units. Adjacent boxes are spaced the target's size
            // plus the interval apart along the chosen axis.
            float inteValue = interval / SceneInfo.sizeUnit;
            // Box size is the mesh size times the target's world scale, with z made positive so a
            // mirrored target still gets a box of positive depth.
            Vector3 modelScale = target.lossyScale;
            Vector3 cubeScale = new Vector3(data.meshSize.x * modelScale.x, data.meshSize.y * modelScale.y, data.meshSize.z * Mathf.Abs(modelScale.z));

            Transform boxTr = target.FindChild(SceneInfo.boxName);

            // Forward and left of the helper in world space. fromtRight holds the left direction,
            // matching the Vector3.left used in the left case.
            Vector3 fromtForward = frontTran.TransformPoint(Vector3.forward) - frontTran.position;
            Vector3 fromtRight = frontTran.TransformPoint(Vector3.left) - frontTran.position;
            #endregion
            // If no axis matches, dirIndex stays 0 and steps use the x size.
            int dirIndex = 0;
            switch (dir)
            {
                case direction.front:
                    for (int i = 0; i < targetDir.Length; i++)
                    {
                        // The axes are square to each other, so the matching one has a dot product
                        // near 1 (or -1); float rounding keeps it from being exactly that.
                        if (Vector3.Dot(fromtForward.normalized, targetDir[i].normalized) > 0.99f)
                        {
                            dirIndex = i;
                            break;
                        }
                    }
                    // Copies start at i = 1, so the first box sits one full step from the target
                    // and never on it; a number of 0 or less builds no boxes.
                    for (int i = 1; i <= number; i++)
                    {
                        // The helper sits at the target's position, so this point is the target's
                        // position plus the offset along the helper's forward.
                        Vector3 point = frontTran.TransformPoint(Vector3.forward * GetCorrespondingPosition(dirIndex, i, inteValue, modelScale));
                        LoadModelCube(target, cubeScale, point);
                    }
                    break;

                case direction.back:
                    for (int i = 0; i < targetDir.Length; i++)
                    {
                        // Back looks for the axis opposite the helper's forward. That axis is in
                        // the same pair as the front match, so front and back step by the same
                        // mesh size.
                        if (Vector3.Dot(fromtForward.normalized, targetDir[i].normalized) < -0.99f)
                        {
                            dirIndex = i;
                            break;
                        }
                    }
                    for (int i = 1; i <= number; i++)
                    {
                        Vector3 point = frontTran.TransformPoint(Vector3.back * GetCorrespondingPosition(dirIndex, i, inteValue, modelScale));
                        LoadModelCube(target, cubeScale, point);
                    }
                    break;

                case direction.left:
                    // Left and right test against the helper's left direction, so they step by the
                    // size on the other horizontal axis.
                    for (int i = 0; i < targetDir.Length; i++)
                    {
                        if (Vector3.Dot(fromtRight.normalized, targetDir[i].normalized) > 0.99f)
                        {
                            dirIndex = i;
                            break;
                        }
                    }
                    for (int i = 1; i <= number; i++)
                    {
                        Vector3 point = frontTran.TransformPoint(Vector3.left * GetCorrespondingPosition(dirIndex, i, inteValue, modelScale));
                        LoadModelCube(target, cubeScale, point);
                    }
                    break;

                case direction.right:
                    for (int i = 0; i < targetDir.Length; i++)
                    {
                        if (Vector3.Dot(fromtRight.normalized, targetDir[i].normalized) < -0.99f)
                        {
                            dirIndex = i;
                            break;
                        }
                    }
                    for (int i = 1; i <= number; i++)
                    {
                        Vector3 point = frontTran.TransformPoint(Vector3.right * GetCorrespondingPosition(dirIndex, i, inteValue, modelScale));
                        LoadModelCube(target, cubeScale, point);
                    }
                    break;
            }
        }

        #region 方向计算
        /// <summary>
        /// Puts the helper on the target and points it along whichever of the target's four
        /// horizontal axes is closest to the camera's view direction. That direction is the
        /// camera's up in the 2D look type and its forward otherwise.
        /// </summary>
        private void SetFrontTransform(Transform target)
        {
            frontTran.position = target.position;

            Vector3 cameraFromt;
            if (MonoSingleton<LookTypeSwitch>.Instance.CurrentLookType == "2D")
            {
                cameraFromt = cameraTran.TransformPoint(Vector3.up) - cameraTran.position;
            }
            else
            {
                cameraFromt = cameraTran.TransformPoint(Vector3.forward) - cameraTran.position;
            }
            // Only the target's right and forward axes and their negatives are candidates, so the
            // helper never points up or down.
            targetDir[0] = target.right * -1;
            targetDir[1] = target.right;
            targetDir[2] = target.forward;
            targetDir[3] = target.forward * -1;

            // Example: if the camera looks most nearly along target.right, index 1 scores highest,
            // and front copies then step along target.right by the mesh's x size. On a tie the
            // lower index wins, because the comparison is strict.
            float cosine = Vector3.Dot(targetDir[0].normalized, cameraFromt.normalized);
            int maxIndex = 0;
            for (int i = 1; i < targetDir.Length; i++)
            {
                float currCosine = Vector3.Dot(targetDir[i].normalized, cameraFromt.normalized);
                if (currCosine > cosine)
                {
                    cosine = currCosine;
                    maxIndex = i;
                }
            }
            frontTran.rotation = Quaternion.LookRotation(targetDir[maxIndex]);
        }

        /// <summary>
        /// Returns the offset of copy i as i times (the target's size along the axis plus the
        /// interval). The helper has unit scale, so the size is the mesh size times the target's
        /// scale, taken unsigned for a mirrored target. With size 2, interval 0.5 and scale 1,
        /// copy 3 is placed at 7.5.
        /// </summary>
        private float GetCorrespondingPosition(int dirIndex, int i, float intvalue, Vector3 scale)
        {
            // dirIndex is always 0 to 3 here, because the search loops in CreateDotted only assign
            // indices of targetDir.
            switch (dirIndex)
            {
                case 2:
                case 3:
                    return (data.meshSize.z * Mathf.Abs(scale.z) + intvalue) * i;
                case 0:
                case 1:
                    return (data.meshSize.x * Mathf.Abs(scale.x) + intvalue) * i;
            }
            return 0;
        }
        #endregion

        private void LoadModelCube(Transform target, Vector3 size, Vector3 point)
        {
            // Each box takes the target's rotation and is kept in listGo so the next rebuild or
            // Cancel destroys it.
            GameObject go = Instantiate(modelCube, point, target.rotation) as GameObject;
            go.transform.localScale = size;
            listGo.Add(go);
        }

        private void BatchLoadModelCube(GameObject key, Vector3 size, Vector3 point)
        {
            // dic must already hold key; BatchCreateDotted adds it before building that object's
            // boxes.
            GameObject go = Instantiate(modelCube, point, key.transform.rotation) as GameObject;
            go.transform.localScale = size;
            dic[key].Add(go);
        }

        /// <summary>
        /// 批量复制虚线框创建
        /// </summary>
        /// <param name="batchTarget">批量复制的物体</param>
        /// <param name="dir">复制的方向</param>
        /// <param name="interval">复制后的间隔</param>
        /// <param name="number">复制的数量</param>
        public void BatchCreateDotted(List<GameObject> batchTarget, direction dir, float interval, int number)
        {
            if (interval > maxInterval || interval < -maxInterval)
            {
                MessageTool.Prompted("超出最大间隔");
                return;
            }
            if (number > maxNumber)
            {
                MessageTool.Prompted("超出最大数量");
                return;
            }
            // Old batch previews are destroyed only after both limits have passed.
            EmptyDic();
            float inteValue = interval / SceneInfo.sizeUnit;
            // The selection is copied as a block: every object steps by the block's extent along the
            // axis plus the interval, so no copy lands on an original or on another copy.
            Bounds block = new Bounds();
            // An empty selection leaves block at zero size.
            for (int i = 0; i < batchTarget.Count; i++)
            {
                // Each object's extent along world x and z, as it is turned about y.
                Transform tr = batchTarget[i].transform;
                // Every selected object must carry ItemData.
                Vector3 size = Vector3.Scale(batchTarget[i].GetComponent<ItemData>().data.meshSize, tr.lossyScale);
                // Example: a 2 by 1 object turned 90° about y has right (0,0,-1) and forward
                // (1,0,0), so its x extent is |1·1| = 1 and its z extent is |-1·2| = 2.
                Bounds own = new Bounds(tr.position, new Vector3(Mathf.Abs(tr.right.x * size.x) + Mathf.Abs(tr.forward.x * size.z), 0f, Mathf.Abs(tr.right.z * size.x) + Mathf.Abs(tr.forward.z * size.z)));
                if (i == 0) block = own; else block.Encapsulate(own);
            }
            if (TempGroup == null)
            {
                TempGroup = MonoSingleton<PickerView>.Instance.Group();
            }
            for (int i = 0; i < batchTarget.Count; i++)
            {
                Vector3 modelScale = batchTarget[i].transform.lossyScale;
                ProduceItemData data = batchTarget[i].GetComponent<ItemData>().data;
                // Same box size rule as single mode, taken from each object's own data and scale.
                Vector3 cubeScale = new Vector3(data.meshSize.x * modelScale.x, data.meshSize.y * modelScale.y, data.meshSize.z * Mathf.Abs(modelScale.z));

                dic.Add(batchTarget[i], new List<GameObject>());//初始化当前选中的克隆的对象，克隆的虚线框集合
                var point = batchTarget[i].transform.position;
                switch (dir)
                {
                    case direction.front:
                        // With block depth 3 and interval value 0.5, copy j of every object lies
                        // 3.5·j further along world z, so the copied block keeps its layout.
                        for (int j = 1; j <= number; j++)
                        {
                            var temp = point;
                            // Batch mode moves along world axes.
                            temp.z += (inteValue + block.size.z) * j;
                            BatchLoadModelCube(batchTarget[i], cubeScale, temp);
                        }
                        break;
                    case direction.back:
                        for (int j = 1; j <= number; j++)
                        {
                            var temp = point;
                            temp.z -= (inteValue + block.size.z) * j;
                            BatchLoadModelCube(batchTarget[i], cubeScale, temp);
                        }
                        break;
                    case direction.left:
                        for (int j = 1; j <= number; j++)
                        {
                            var temp = point;
                            temp.x -= (inteValue + block.size.x) * j;
                            BatchLoadModelCube(batchTarget[i], cubeScale, temp);
                        }
                        break;
                    case direction.right:
                        for (int j = 1; j <= number; j++)
                        {
                            var temp = point;
                            temp.x += (inteValue + block.size.x) * j;
                            BatchLoadModelCube(batchTarget[i], cubeScale, temp);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 清空集合
        /// </summary>
        public void EmptyDic()
        {
            foreach (GameObject key in dic.Keys)
            {
                for (int i = 0; i < dic[key].Count; i++)
                {
                    Destroy(dic[key][i]);
                }
            }
            // Destroy removes the boxes at the end of the frame, and clearing dic at once lets
            // BatchCreateDotted add the same keys again in the same call.
            dic.Clear();
        }
    }
}
