/*
 * Right-click menu for a multi-selection: its three wired buttons pass batch copy, delete and
 * rotate on to the PickerView singleton, and Show moves the menu to a screen point kept inside the
 * screen.
 */
using UnityEngine;
using CS.Drag;
using DevelopEngine;

namespace CS.UI
{
    public class BatchRightMenu : MonoBehaviour    //多选的右键菜单
    {
        UIButton buttonBatchCopy;
        UIButton buttonDelete;
        UIButton buttonRotate;

        /// <summary>
        /// Menu size in screen pixels, 80 wide and 160 tall, used only by the clamps in Show.
        /// </summary>
        private Vector2 bgSize;
        void Awake()
        {
            buttonBatchCopy = TransformHelper.FindChild(transform, "Button_batchCopy").GetComponent<UIButton>();
            buttonDelete = TransformHelper.FindChild(transform, "Button_delete").GetComponent<UIButton>();
            buttonRotate = TransformHelper.FindChild(transform, "Button_Rotate").GetComponent<UIButton>();
            if (buttonBatchCopy != null)
            {
                EventDelegate.Add(buttonBatchCopy.onClick, OnClickButtonBatchCopy);
            }

            if (buttonDelete != null)
            {
                EventDelegate.Add(buttonDelete.onClick, OnClickButtonDelete);
            }
            if (buttonRotate != null)
            {
                EventDelegate.Add(buttonRotate.onClick, OnClickButtonRotate);
            }
            bgSize.x = 80f;
            bgSize.y = 160f;
        }

        public void OnClickButtonBatchCopy()            //点击批量复制
        {
            MonoSingleton<PickerView>.Instance.BatchCopy();
        }

        public void OnClickButtonMirror()                //点击镜像
        {
            MonoSingleton<PickerView>.Instance.Mirror();
        }

        public void OnClickButtonDelete()               //点击删除
        {
            MonoSingleton<PickerView>.Instance.Delete();
        }

        public void OnClickButtonRotate()
        {
            MonoSingleton<PickerView>.Instance.Rotate();
        }

        public void Show(UnityEngine.Vector3 clickPoint)                        //显示菜单
        {
            // The clamps treat the click point as the menu's top-left corner, with screen y
            // counting up from the bottom. A click at x = Screen.width - 20 moves to Screen.width
            // - 80, and one at y = 50 moves up to 160.
            if (clickPoint.x + bgSize.x > Screen.width)
            {
                clickPoint = new Vector3(Screen.width - bgSize.x, clickPoint.y, clickPoint.z);
            }
            if (clickPoint.y < bgSize.y)
            {
                clickPoint = new Vector3(clickPoint.x, bgSize.y, clickPoint.z);
            }
            // Converts the clamped screen point into the world space of the UI camera.
            transform.position = UICamera.mainCamera.ScreenToWorldPoint(clickPoint);
        }

    }
}
