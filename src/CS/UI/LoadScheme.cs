/*
 * Panel listing saved projects, one row per ScenarioObject, each row with a load button and a
 * delete button. Loading reads the project through ModelDataReadAndWrite, records its file name
 * for later saves, and resets spaces, camera and scene. A coroutine one frame later sets the 2D
 * look and closes the panel. Deleting removes the file, its list entry and its row; Cancel
 * destroys every row and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using CS.CreateSpace.Space;
using CS.Scene;
using CS.UI.Right.LookType;
using UnityEngine;
using DevelopEngine;

namespace CS.UI
{
    public class LoadScheme : MonoBehaviour  //加载项目
    {
        GameObject grid;
        UIGrid uiGrid;
        GameObject bgButton;
        GameObject button;
        /// <summary>
        /// Rows made by LoadButton. Cancel destroys them all, and a deleted row is removed from
        /// this list first so it is not destroyed twice.
        /// </summary>
        List<GameObject> listButton = new List<GameObject>();

        void Awake()
        {
            grid = TransformHelper.FindChild(transform, "Grid").gameObject;
            button = Resources.Load("BRATALIN/LoadButton") as GameObject;
            bgButton = TransformHelper.FindChild(transform, "BGCollider").gameObject;
            UIEventListener.Get(bgButton).onClick = Cancel;

            uiGrid = NGUITools.FindInParents<UIGrid>(grid);
        }

        public void CreateButton(List<ScenarioObject> scenarios) //按文件个数创建按钮
        {
            // Rows are appended to any already present. With no scenarios a single row showing a
            // message is made instead, and the grid is not repositioned.
            if (scenarios == null || scenarios.Count == 0)
            {
                LoadButton("暂时没有保存项目");
                return;
            }
            for (int i = 0; i < scenarios.Count; i++)
            {
                LoadButton(scenarios[i].name);
            }
            uiGrid.repositionNow = true;
        }

        public void LoadButton(string id)     //创建按钮
        {
            GameObject go = NGUITools.AddChild(grid, button);
            // The shown name drops the last ".xml" found, so "house.xml" is listed as "house"; the
            // load and delete handlers work from this shown name.
            int extensionIndex = id.LastIndexOf(".xml");
            if (extensionIndex != -1)
            {
                id = id.Substring(0, extensionIndex);
            }
            GameObject buttonLoad = go.transform.FindChild("Button").gameObject;
            GameObject buttonClose = go.transform.FindChild("Button2").gameObject;

            Transform transName = buttonLoad.transform.Find("Label");
            UILabel labelName = transName.GetComponent<UILabel>();
            labelName.text = id;

            UIEventListener.Get(buttonLoad).onClick = ButtonClick;

            UIEventListener.Get(buttonClose).onClick = ButtonClose;

            listButton.Add(go);
        }

        public void ButtonClick(GameObject button)   //加载保存的文件
        {
            Transform transName = button.transform.Find("Label");
            UILabel labelName = transName.GetComponent<UILabel>();
            string fileName = labelName.text;
            // Read gets the shown name without an extension, while fileName below stores it with
            // ".xml", the name CloseExit's save writes to.
            bool loaded = ModelDataReadAndWrite.Instance.Read(fileName, false);
            if (loaded == true)
            {
                ModelDataReadAndWrite.Instance.fileName = fileName + ".xml";
                // State is reset only after a successful read; a failed read leaves the scene and
                // the panel as they are.
                MonoSingleton<CreateSpaces>.Instance.spaceMan.Empty();
                ClearAll.ClearUnUsed();
                // 重置摄像机参数为模型的参数 
                MonoSingleton<LookTypeSwitch>.Instance.RemovCamera();
                //默认显示/隐藏参数
                MonoSingleton<Scenes>.Instance.showScene("mainScene");//初始场景

                // Started by name, so the coroutine method must keep the name recoveryRoom.
                StartCoroutine("recoveryRoom");
            }
        }

        public void ButtonClose(GameObject button)       //删除保存的文件
        {
            Transform parent = button.transform.parent;
            Transform buttonName = parent.FindChild("Button");
            Transform transName = buttonName.FindChild("Label");
            UILabel labelName = transName.GetComponent<UILabel>();
            // The displayed name has no extension and DeleteData adds none, so it is added here.
            // The row and the list entry are removed only if DeleteData reports success.
            bool deleted = ModelDataReadAndWrite.Instance.DeleteData(labelName.text + ".xml");
            if(deleted)
            {
                // The list entry is matched by the shown name; a row with no matching entry is
                // still removed.
                ScenarioObject listed = RecordScenarioList.Instance.ScenarioObjectList.Find(s => s.name == labelName.text);
                if (listed != null) RecordScenarioList.Instance.DeleteScenario(listed);
                print("成功删除了---" + labelName.text);
                listButton.Remove(parent.gameObject);
                Destroy(parent.gameObject);
                uiGrid.repositionNow = true;
            }
        }

        public void Cancel(GameObject go)                //关闭打开按钮
        {
            // Rows are destroyed before hiding, so the next CreateButton starts from an empty
            // grid.
            while (listButton.Count > 0)
            {
                Destroy(listButton[0]);
                listButton.RemoveAt(0);
            }
            gameObject.SetActive(false);
        }

        IEnumerator recoveryRoom()
        {
            // 等一帧，确保墙、房间已创建
            yield return null;

            // 重置摄像机参数为模型的参数
            MonoSingleton<LookTypeSwitch>.Instance.setDefaultLookType("2D");
            // Closes the panel once the look type is set, which also destroys the project rows.
            Cancel(gameObject);
        }
    }
}
