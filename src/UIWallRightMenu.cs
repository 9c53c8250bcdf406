/*
 * Right-click menu for wall items, with delete and info buttons that act on the public target.
 * Delete runs the shared item deletion, then updates the owning wall's box list, window count and
 * item list. It then hides the menu and tells SelectObject the target is gone. Info opens the
 * right menu's info panel with the target's world size and data, then hides this menu.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.UI.Logic;
using CS.CreateSpace.Space;
using CS.UI.Left.Count;
using CS.Drag;
using CS.Data;
using CS.Data.Left;

/// <summary>
/// 墙壁专用右键的菜单
/// </summary>
public class  UIWallRightMenu : MonoBehaviour
{

    UIButton mButton_delete;
    UIButton mButton_info;
    private CS.UI.UI_RightMenu menu;

    public GameObject target;

    ItemOperationLogic itemOper;//物品操作
    ItemSizeLogic sizeLogic;
    Scene3D scene3d;

    GameObject planeInfo;

    void Start()
    {

        mButton_info = this.transform.FindChild("Button_info").GetComponent<UIButton>();
        if (mButton_info != null)
        {
            EventDelegate.Add(mButton_info.onClick, OnClickButton_info);
        }
        mButton_delete = this.transform.FindChild("Button_delete").GetComponent<UIButton>();
        if (mButton_delete != null)
        {
            EventDelegate.Add(mButton_delete.onClick, OnClickButton_delete);
        }
        
        TransformHelper.AddTagAll(SceneInfo.uiTag, gameObject);
        menu = GameObject.FindObjectOfType<CS.UI.UI_RightMenu>();
        itemOper = new ItemOperationLogic();
        sizeLogic = new ItemSizeLogic();
        scene3d = new Scene3D();

        // The menu is then taken from AnchorCenter/UIRightMenu, replacing the one found by type
        // above.
        planeInfo = GameObject.Find("AnchorCenter").transform.FindChild("UIRightMenu").gameObject;
        menu = planeInfo.GetComponent<CS.UI.UI_RightMenu>();
    }

   
    //删除
    public void OnClickButton_delete()
    {
         print("墙壁的删除");
        if (target == null)
        {
            return;
        }
        itemOper.Delete(target);
        ProduceItemData data = target.GetComponent<ItemData>().data;
        WallInfo info = data.belongWall.GetComponent<WallInfo>();
        if (data.depth)
        {
            info.boxCube.Remove(target.transform.FindChild(SceneInfo.boxName));
            // Both window types are counted down, and once none are left the wall's lightRank is
            // set to -2.
            if (data.modelType == ModelType.WINDOW || data.modelType == ModelType.TOGROUNDWINDOW)
            {
                info.windowNum--;
                if (info.windowNum <= 0)
                {
                    info.lightRank = -2;
                }
            }
            scene3d.RestartBurrow(data.belongWall, data);
        }
        info.wallItem.Remove(target);
        this.gameObject.SetActive(false);//关掉自己
        //通知拾取脚本删除目标
        Camera.main.GetComponent<SelectObject>().DeleteMessage(target);
        target = null;
       
    }
    //信息
    public void OnClickButton_info()
    {
        print("墙壁的信息菜单");
        if (target == null)
        {
            return;
        }

        menu.info.gameObject.SetActive(true);
        // The size passed is mesh size times world scale, which SetStandard converts to display
        // units.
        menu.info.SetStandard(sizeLogic.GetInitScale(target.transform));
        menu.info.SetInfo(target.GetComponent<ItemData>().data);
        this.gameObject.SetActive(false);//关掉自己


        
    }
}
