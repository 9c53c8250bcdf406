/*
 * Shows and edits the size of the object clicked in the scene. On each click, the length, height
 * and width fields are filled from the object's initial scale. The user can type sizes or drag the
 * labels, and while lockState is false one edit rescales the other two fields in proportion. On
 * confirm, or after each drag step, the sizes go to ItemSizeLogic. Wall and floor items are then
 * set back on the floor, and door, window or ceiling openings are cut again through Scene3D.
 */
using UnityEngine;
using CS.UI.Logic;
using CS.CreateSpace.Space;
using CS.Data;
using CS.Data.Left;
using CS.Drag;
using CS.UI.Right.LookType;

namespace CS.UI
{
    /// <summary>
    /// 设置尺寸
    /// </summary>
    public class UI_SetScale : MonoBehaviour
    {
        /// <summary>
        /// 属性面板控件
        /// </summary>
        UIInput mInput_Length;
        UIInput mInput_Wide;
        UIInput mInput_High;
        UIToggle mToggle_Open;

        ///拖拽
        GameObject dragLength;
        GameObject dragWidth;
        GameObject dragHeigth;
        /// <summary>
        /// Drag factor per unit of horizontal drag offset: offset.x 3 adds 30.
        /// </summary>
        float offsetSize = 10f;

        /// <summary>
        /// 确认按钮
        /// </summary>
        GameObject mButton_Affirm;

        /// <summary>
        /// 算法
        /// </summary>
        private ItemSizeLogic setScale = new ItemSizeLogic();
        private Scene3D scene;
        /// <summary>
        /// While false, editing one field rescales the other two. It is also set to true briefly
        /// while those fields are being written.
        /// </summary>
        public bool lockState = false;

        GameObject currentObj;

        SelectObject selectObject;
        Transform floor;                            //地面

        /// <summary>
        /// These baselines for proportional scaling are set by ShowScale and again when
        /// proportional mode is turned back on.
        /// </summary>
        float initialLength;                   //初始长度
        float initialHigh;                     //初始高度
        float initialWide;                     //初始宽度

        void Awake()
        {
            scene = new Scene3D();
            mInput_Length = FinChilds(transform, "Length");
            if (mInput_Length != null)
            {
                EventDelegate.Add(mInput_Length.onChange, OnChange_Length);
            }

            mInput_Wide = FinChilds(transform, "Width");
            if (mInput_Wide != null)
            {
                EventDelegate.Add(mInput_Wide.onChange, OnChange_Wide);
            }

            mInput_High = FinChilds(transform, "Height");
            if (mInput_High != null)
            {
                EventDelegate.Add(mInput_High.onChange, OnChange_High);
            }

            mToggle_Open = transform.FindChild("Toggle").GetComponent<UIToggle>();
            if(mToggle_Open != null)
            {
                EventDelegate.Add(mToggle_Open.onChange, OnChange_LockState);
            }

            mButton_Affirm = transform.FindChild("ButtonConfirm").gameObject;
            if (mButton_Affirm != null)
            {
                UIEventListener.Get(mButton_Affirm).onClick += OnClick_Arrirm;
            }
            dragLength = TransformHelper.FindChild(transform, "LabelLength").gameObject;
            if (dragLength != null)
            {
                UIEventListener.Get(dragLength).onDrag = OnDragLength;
            }
            dragWidth = TransformHelper.FindChild(transform, "LabelWidth").gameObject;
            if (dragWidth != null)
            {
                UIEventListener.Get(dragWidth).onDrag = OnDragWidth;
            }
            dragHeigth = TransformHelper.FindChild(transform, "LabelHeigth").gameObject;
            if (dragHeigth != null)
            {
                UIEventListener.Get(dragHeigth).onDrag = OnDragHeigth;
            }
                    
            selectObject = Camera.main.GetComponent<SelectObject>();
            // The panel is refilled on every click message, not only on double-clicks.
            selectObject.onClickMessage += CheckedState;
        }

        #region 点击事件

        public void OnChange_Length()
        {
            // Text that is not yet a number, such as a lone minus sign, reads as 0 and changes
            // nothing.
            if (lockState == false && mInput_Length.value!=string.Empty)
            {
                var length = ParseSize(mInput_Length.value);
                if (length > 0)
                {
                    // For example, baselines of 1000 length, 500 height and 2000 width with a new
                    // length of 1500 give a ratio of 1.5, so height becomes 750 and width 3000.
                    float proportion = length / initialLength;

                    // Setting these values raises their onChange handlers; proportional mode is held
                    // off meanwhile, so they do not rescale again from the rounded values.
                    lockState = true;
                    mInput_High.value = Mathf.RoundToInt(initialHigh * proportion).ToString();
                    mInput_Wide.value = Mathf.RoundToInt(initialWide * proportion).ToString();
                    lockState = false;
                }
            }
        }

        public void OnChange_Wide()
        {
            if (lockState == false && mInput_Wide.value != string.Empty)
            {
                var width = ParseSize(mInput_Wide.value);
                if (width > 0)
                {
                    // Same as length, with width as the driving field.
                    float proportion = width / initialWide;

                    lockState = true;
                    mInput_High.value = Mathf.RoundToInt(initialHigh * proportion).ToString();
                    mInput_Length.value = Mathf.RoundToInt(initialLength * proportion).ToString();
                    lockState = false;
                }
            }
        }

        public void OnChange_High()
        {
            if (lockState == false && mInput_High.value != string.Empty)
            {
                var height = ParseSize(mInput_High.value);

                if (height > 0)
                {
                    // Same as length, with height as the driving field.
                    float proportion = height / initialHigh;

                    lockState = true;
                    mInput_Wide.value = Mathf.RoundToInt(initialWide * proportion).ToString();
                    mInput_Length.value = Mathf.RoundToInt(initialLength * proportion).ToString();
                    lockState = false;
                }
            }
        }

        /// <summary>
        /// Each drag step changes the field, rescales the others if proportional mode is on, and
        /// applies the size at once, so the object resizes during the drag.
        /// </summary>
        public void OnDragLength(GameObject target , Vector2 offset)
        {
            OnDragSetValue(offset, mInput_Length);
            OnChange_Length();
            OnClick_Arrirm(null);
        }
        public void OnDragWidth(GameObject target, Vector2 offset)
        {
            OnDragSetValue(offset, mInput_Wide);
            OnChange_Wide();
            OnClick_Arrirm(null);
        }
        public void OnDragHeigth(GameObject target, Vector2 offset)
        {
            OnDragSetValue(offset, mInput_High);
            OnChange_High();
            OnClick_Arrirm(null);
        }

        void OnDragSetValue(Vector2 offset , UIInput input)
        {
            // Only the x component of the drag is used, so vertical drags change nothing. A step that
            // would take the size to zero or below is not taken, as the size logic refuses it.
            float step = offset.x * offsetSize;
            float current = ParseSize(input.value);
            
            if (step != 0 && current + step > 0)
            {
                // For example, a value of "1200" with offset.x 2.5 becomes "1225".
                input.value = (current = current + step).ToString();
            }
            
        }
        public void OnClick_Arrirm(GameObject go)
        {
            // Objects without ItemData are ignored.
            if (currentObj == null || currentObj.GetComponent<ItemData>() == null)
                return;
            ProduceItemData data = currentObj.GetComponent<ItemData>().data;

            // Length always applies; width is skipped for wall items and height for ceiling items
            // and carpets. A field that holds no number reads as 0, which leaves that size as it is.
            setScale.ChangeLength(currentObj.transform, data, ParseSize(mInput_Length.value));

            if (data.tag != SceneInfo.wallTag)
            {
                setScale.ChangeWile(currentObj.transform, data, ParseSize(mInput_Wide.value));
            }
            if (data.tag != SceneInfo.ceilingTag
                && data.modelType != ModelType.CARPET)
            {
                setScale.ChangeHigh(currentObj.transform, data, ParseSize(mInput_High.value));
            }

            // Wall and floor items, except decorations and windows, are re-seated on the floor.
            if (data.tag == SceneInfo.wallTag || data.tag == SceneInfo.floorTag)
            {
                if (data.produceType != "decoration"
                     && data.modelType != ModelType.WINDOW)
                {
                    currentObj.transform.position = AdjustmentPos(currentObj, currentObj.transform.position);
                }
            }

            // Items that cut openings have the hole in their wall cut again at the new size;
            // implant items cause the ceiling to be cut again.
            if (data.modelType == ModelType.FASTEN||
                data.modelType == ModelType.DOOR ||
                data.modelType == ModelType.WINDOW ||
                data.modelType == ModelType.TOGROUNDWINDOW)
            {
                scene.RestartBurrow(data.belongWall, data);
            }
            if (data.modelType == ModelType.IMPLANT)
            {
                scene.CeilingBurrow();
            }
            
        }
        /// <summary>
        /// 等比变换
        /// </summary>
        public void OnChange_LockState()
        {
            // Turning proportional mode back on takes the current field values as the new
            // baselines, so later ratios are measured from what is shown.
            if (lockState == true)
            {
                lockState = false;

                initialLength = float.Parse(mInput_Length.value);
                initialHigh = float.Parse(mInput_High.value);
                initialWide = float.Parse(mInput_Wide.value);
            }
            else
            {
                lockState = true;
            }
        }
        /// <summary>
        /// 选中射线拾取物体
        /// </summary>
        /// <param name="obj"></param>
        public void CheckedState(GameObject obj)
        {
            // No ItemData check is made here; OnClick_Arrirm makes it when the size is applied.
            currentObj = obj;
            gameObject.SetActive(true);

            ShowScale(currentObj);
        }

        /// <summary>
        /// 设置尺寸属性
        /// </summary>
        /// <param name="obj"></param>
        public void ShowScale(GameObject obj)
        {
            Vector3 scale = setScale.GetInitScale(obj.transform);

            // x may be negative; only its size is used. If sizeUnit were 1000, a scale of (-1.2,
            // 0.8, 0.6) would show 1200, 800 and 600.
            initialLength = Mathf.Abs(scale.x) * SceneInfo.sizeUnit;
            initialHigh = scale.y * SceneInfo.sizeUnit;
            initialWide = scale.z * SceneInfo.sizeUnit;

            // The fields show whole numbers, but the baselines keep their fractions.
            mInput_Length.value = ((int)initialLength).ToString();
            mInput_High.value = ((int)initialHigh).ToString();
            mInput_Wide.value = ((int)initialWide).ToString();

        }
        #endregion

        /// <summary>
        /// 查找NGUIInput子物体
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        UIInput FinChilds(Transform tran , string name)
        {
            return tran.FindChild(name).GetComponent<UIInput>();
        }

        /// <summary>
        /// The number in a size field, or 0 while it holds none (empty, or a lone minus sign).
        /// </summary>
        float ParseSize(string text)
        {
            float value;
            float.TryParse(text, out value);
            return value;
        }


        /// <summary>
        /// 将改变的尺寸重新调整放置位置
        /// </summary>
        /// <param name="go"></param>
        /// <param name="pos"></param>
        Vector3 AdjustmentPos(GameObject go , Vector3 pos)
        {
            if (go == null)
                return Vector3.zero;

            // The floor is looked up by tag on every call.
            floor = GameObject.FindGameObjectWithTag(SceneInfo.floorTag).transform;
            // The object keeps its x and z. Its y is the floor's y plus half the initial height,
            // so a floor at 0 and a scale y of 0.8 give 0.4.
            Vector3 spawmPoint = new Vector3(pos.x , floor.position.y + setScale.GetInitScale(go.transform).y/2, pos.z);
            return spawmPoint;
        }


    }

}
