/*
 * Shows a context menu for an item double-clicked in the scene. The main camera's SelectObject
 * calls CheckedState, which stores the object and its ProduceItemData and places the menu near the
 * click. The Edit button is shown only for data flagged isEdit. Buttons found by child name send
 * clicks to batch copy, mirror, delete, info and ceiling editing, and each hides the menu
 * afterwards. A cancel message from SelectObject also hides the menu.
 */
using UnityEngine;
using CS.Data.Left;
using CS.Drag;
using CS.UI.Logic;
using CS.Data;
using CS.CreateSpace.Space;

namespace CS.UI
{
    public class UI_RightMenu : MonoBehaviour
    {
        #region  属性面板按钮
        /// <summary>
        /// Found by child name in InitializeButton; a missing child leaves no click handler.
        /// </summary>
        UIButton mButton_edit;
        UIButton mButton_batchCopy;
        UIButton mButton_mirror;
        UIButton mButton_delete;
        UIButton mButton_info;
        #endregion

        /// <summary>
        /// Taken from the main camera in Start, which also subscribes to its cancel and
        /// double-click messages.
        /// </summary>
        SelectObject selectObject;           //射线拾取物体
        GameObject currentTarget;                 //当前物体

        public ItemSizeLogic sizeLogic;            //物体尺寸
        public ItemOperationLogic itemOper;        //物体操作

        public UIInfo info;
        
        /// <summary>
        /// Menu size in screen pixels, 80 by 160, used by SetPos to keep the menu on screen.
        /// </summary>
        Vector2 bgSize;                            //菜单栏尺寸
        BatchCopy bacthCopy;                       //批量复制

        Vector3 LevelPoint;        //点击时候的坐标
        Vector3 VerticaPoint;      //点击时候的高度

        /// <summary>
        /// Set together with currentTarget in CheckedState from the target's ItemData.
        /// </summary>
        private ProduceItemData currData;        //当前类型

        void Awake()
        {
            itemOper = new ItemOperationLogic();
            sizeLogic = new ItemSizeLogic();
            InitializeButton();
            // FindObjectOfType finds only active objects, so the info panel must be active at
            // load; Start hides it afterwards.
            info = FindObjectOfType<UIInfo>();

            TransformHelper.AddTagAll(SceneInfo.uiTag, this.gameObject);
        }

        void Start()
        {
            selectObject = Camera.main.GetComponent<SelectObject>();
            selectObject.CancelMessage += CancelState;
            selectObject.doubleClickMessage += CheckedState;
            //简介框先关闭
            info.gameObject.SetActive(false);
            // The menu stays hidden until the first double-click.
            gameObject.SetActive(false);
            bgSize.x = 80f;
            bgSize.y = 160f;


        }

        #region 按钮事件

        /// <summary>
        /// 批量复制按钮事件
        /// </summary>
        public void OnClickButton_batchCopy()
        {
            if (currentTarget == null)
                return;
            // Items flagged isEdit, the same flag that shows the Edit button, cannot be batch
            // copied.
            if (currData.isEdit == true)
            {
                MessageTool.Prompted("吊顶不可以复制");
                return;
            }
            // The batch copy panel is added under UIROOT on first use and reactivated after that.
            if (bacthCopy == null)
            {
                GameObject obj = Resources.Load("BRATALIN/BacthCopy") as GameObject;
                bacthCopy = NGUITools.AddChild(CommentData.Instance.UIROOT, obj).GetComponent<BatchCopy>();
            }
            else
            {
                bacthCopy.gameObject.SetActive(true);
            }

            bacthCopy.SetCopyTarget(currentTarget);
            Finish();
        }


        /// <summary>
        /// 镜像自己
        /// </summary>
        public void OnClickButton_mirror()
        {
            // Items tagged as on a wall are refused mirroring.
            if (currData.tag == SceneInfo.wallTag)
            {
                MessageTool.Prompted("墙壁上的物体不可被镜像");
                return;
            }
            itemOper.Mirror(currentTarget);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        public void OnClickButton_delete()
        {
            // SelectObject is told about the deletion first, while the object still exists.
            selectObject.DeleteMessage(currentTarget);
            itemOper.Delete(currentTarget);
            gameObject.SetActive(false);
            currentTarget = null;
        }

        public void OnClickButton_info()
        {
            info.gameObject.SetActive(true);
            // The info panel gets the item's initial scale and its data.
            info.SetStandard(sizeLogic.GetInitScale(currentTarget.transform));
            info.SetInfo(currData);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// 编辑吊顶
        /// </summary>
        public void OnCilickButtonEdit()
        {
            
            if (currentTarget != null)
            {
                if (currentTarget.GetComponent<ItemData>() != null)
                {
                    // Only objects carrying ItemData are handed to the ceiling controller.
                    // CancelState then hides the menu but keeps the target.
                    CeilingController.Instance.Add(currentTarget, currData);
                }
                CancelState();
            }
            
        }


        #endregion

        /// <summary>
        /// 选中射线物体
        /// </summary>
        /// <param name="obj">选中物体</param>
        public void CheckedState(GameObject obj , Vector3 clickPoint)
        {
            // Objects without ItemData are ignored, and the menu keeps its previous state.
            if (obj.GetComponent<ItemData>() == null)
                return;
            currentTarget = obj;
            currData = obj.GetComponent<ItemData>().data;
            gameObject.SetActive(true);
            
            SetPos(clickPoint);
            if (currData.isEdit)
            {
                mButton_edit.gameObject.SetActive(true);
            }
            else
            {
                mButton_edit.gameObject.SetActive(false);
            }
            
            

        }

        /// <summary>
        /// 取消选中状态
        /// </summary>
        public void CancelState()
        {
            // Unlike Finish, this keeps currentTarget.
            gameObject.SetActive(false); 
        }

        /// <summary>
        /// 结束操作
        /// </summary>
        public void Finish()
        {
            currentTarget = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 查找NGUI子物体
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        UIButton FinChilds(string name)
        {
            return transform.FindChild(name).GetComponent<UIButton>();
        }


        /// <summary>
        /// 实例化按钮
        /// </summary>
        void InitializeButton()
        {
            mButton_edit = FinChilds("Button_edit");
            if (mButton_edit !=null)
            {
                EventDelegate.Add(mButton_edit.onClick, OnCilickButtonEdit);
            }
            mButton_batchCopy = FinChilds("Button_batchCopy");
            if (mButton_batchCopy !=null)
            {
                EventDelegate.Add(mButton_batchCopy.onClick, OnClickButton_batchCopy);
            }

            mButton_mirror = FinChilds("Button_mirror");
            if (mButton_mirror != null)
            {
                EventDelegate.Add(mButton_mirror.onClick, OnClickButton_mirror);
            }

            mButton_delete = FinChilds("Button_delete");
            if (mButton_delete != null)
            {
                EventDelegate.Add(mButton_delete.onClick, OnClickButton_delete);
            }

            mButton_info = FinChilds("Button_info");
            if (mButton_info != null)
            {
                EventDelegate.Add(mButton_info.onClick, OnClickButton_info);
            }

        }

        /// <summary>
        /// 根据点击点设置位置
        /// </summary>
        /// <param name="clickPoint"></param>
        void SetPos(Vector3 clickPoint)
        {
            //先考虑右边界
            if (clickPoint.x + bgSize.x > Screen.width)
            {
                // Keeps the menu's right edge on screen. On a 1920-pixel-wide screen, a click at x
                // 1880 moves to x 1840.
                clickPoint = new Vector3(Screen.width - bgSize.x, clickPoint.y, clickPoint.z);
            }
            //再考虑下边界
            if (clickPoint.y < bgSize.y)
            {
                // Screen y counts up from the bottom, so clicks lower than 160 pixels are raised
                // to 160.
                clickPoint = new Vector3(clickPoint.x, bgSize.y, clickPoint.z);
            }

            // The click's z passes through as the distance from the UI camera.
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(clickPoint);
            transform.position = worldPos;
        }
    }

}
