/*
 * Material picker that rebuilds itself for each object clicked in the scene: Awake subscribes
 * SetTarget to the SelectObject on the main camera. SetTarget lists the parts SelectPart reports
 * for the clicked object as buttons, selects the first one and loads its materials into a second
 * grid through CreateTexture. Clicking another part button reloads that grid, and when no part
 * qualifies only the no-material label is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.Drag;
using DevelopEngine;

public class MaterialSelect : MonoBehaviour // 材料选择面板
{
    GameObject Nameprefab; //左边预设物

    SelectObject selectObject;   //射线

    List<GameObject> buttonList;

    #region 左右布局
    UIGrid uiGrid;
    GameObject grid;
    #endregion

    #region 左右布局材质预览
    GameObject materialGrid;
    UIGrid mateUIGrid;
    GameObject NoLabel;
    #endregion

    void Awake()
    {
        buttonList = new List<GameObject>();
        Nameprefab = Resources.Load("BRATALIN/ModelPratName") as GameObject;
        selectObject = Camera.main.GetComponent<SelectObject>();
        // Subscribed once, so every later click message from SelectObject calls SetTarget.
        selectObject.onClickMessage += SetTarget;

        grid = TransformHelper.FindChild(transform, "Grid").gameObject;
        uiGrid = NGUITools.FindInParents<UIGrid>(grid);

        materialGrid = TransformHelper.FindChild(transform, "Grid2").gameObject;
        mateUIGrid = materialGrid.GetComponent<UIGrid>();

        NoLabel = TransformHelper.FindChild(transform, "NoLabeMaterial").gameObject;


    }

    void SetTarget(GameObject go)        //设置左边的预设物具体显示
    {
        // Old part buttons and material buttons are removed first, so nothing from the previous
        // object remains.
        while (buttonList.Count > 0)
        {
            Destroy(buttonList[0]);
            buttonList.RemoveAt(0);
        }

        // 移除纹理Button
        MonoSingleton<SelectPart>.Instance.empty(materialGrid);

        List<GameObject> models = MonoSingleton<SelectPart>.Instance.filtModel(go);//带有"切换材质"的满足条件的对象集合

        if (models.Count <= 0)
        {
            NoLabel.SetActive(true);                  //显示无材料
            return;
        }
        else
        {
            NoLabel.SetActive(false);
        }
        for (int i = 0; i < models.Count; i++)
        {
            GameObject partButton = NGUITools.AddChild(grid, Nameprefab);
            UILabel label1 = partButton.transform.FindChild("Label").GetComponent<UILabel>();
            UILabel label2 = null;
            if (partButton.transform.FindChild("Label2") != null)
            {
                label2 = partButton.transform.FindChild("Label2").GetComponent<UILabel>();
            }
            // The index keeps buttons for same-named parts distinct, for example Seat0 and Seat1,
            // and OnClickPartName passes this name to CreateTexture and SelectPart.
            partButton.name = models[i].name + i;
            // The first part is marked active and its materials are loaded at once, so the
            // material grid is filled without a click.
            if (i == 0)
            {
                partButton.GetComponent<UIToggle>().startsActive = true;
                OnClickPartName(partButton);
            }
            label1.text = MonoSingleton<SelectPart>.Instance.SetButton(models[i].name);
            if (label2 != null)
            {
                label2.text = label1.text;
            }
            UIEventListener.Get(partButton).onClick = OnClickPartName;
            buttonList.Add(partButton);
        }

        uiGrid.repositionNow = true;
        TransformHelper.AddTagAll(SceneInfo.uiTag, grid);

    }

    public void OnClickPartName(GameObject go)     //点击左边的预设物名称
    {
        // 移除纹理Button
        MonoSingleton<SelectPart>.Instance.emptyButton(materialGrid);
        // Clears the previous part's material buttons, then fills materialGrid for the part named
        // go.name and records that name in SelectPart.buttonName.
        if (materialGrid != null)
        {
            MonoSingleton<CreateTexture>.Instance.Load(materialGrid, go.name);
            MonoSingleton<SelectPart>.Instance.buttonName = go.name;
            mateUIGrid.repositionNow = true;
        }
    }

    public void SetEmpty()
    {
        // Leaves the same state SetTarget leaves for an object with no parts: no buttons in either
        // grid and the no-material label shown.
        while (buttonList.Count > 0)
        {
            Destroy(buttonList[0]);
            buttonList.RemoveAt(0);
        }
        
        MonoSingleton<SelectPart>.Instance.empty(materialGrid);
        NoLabel.SetActive(true);
    }
}
