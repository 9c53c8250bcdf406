/*
 * Turns selections in an NGUI popup list into file actions: open, save and save-as. Open
 * instantiates a scheme-loading panel once and fills it from RecordScenarioList. Save writes
 * straight to the current file when it has a name; otherwise, like save-as, it shows a save input
 * box, which is created once under the NGUI root and then reused.
 */
using UnityEngine;
using CS.UI;
using CS.Data.Left;
using CS.UI.Right.LookType;

public class PopListOperate : MonoBehaviour {
    private UIPopupList popupList;
    GameObject login;
    GameObject program;//文件所进行操作的弹窗
    LoadScheme loadScheme;
	GameObject saveGame;//保存游戏个GameObject
	GameObject inputBox;//保存游戏个GameObject

	/// <summary>
	/// 文件点击弹窗按钮创建的按钮名称
	/// </summary>
	string open="   打 开";
    string save="   保 存";
    string saveAs=" 另 存 为";

    string currentBtName = string.Empty;

    void Awake() {
        // Binds to the first UIPopupList that FindObjectOfType returns in the scene.
        popupList = FindObjectOfType<UIPopupList>();
        EventDelegate.Add(popupList.onChange,OnPopupListChange);
    }
    public void OnPopupListChange() {
        currentBtName = UIPopupList.current.value;
        judgeAction();
    }

    public void judgeAction() {
        if (string.Equals(currentBtName, open)) {
			// program caches the prefab asset, and loadScheme the component on the single
			// instance, so the panel is created only once.
			if (program == null) {
                program = Resources.Load("BRATALIN/LoadScheme", typeof(GameObject)) as GameObject;
				GameObject root = NGUITools.GetRoot(gameObject);
				GameObject go = NGUITools.AddChild(root, program);
				if (go) {
					loadScheme = go.GetComponent<LoadScheme>();
				}
			}
			if (loadScheme) {
				// Rebuilds the panel's buttons from the current scenario list on each open, then
				// shows the panel and calls ClearAll.ClearUnUsed.
				loadScheme.CreateButton(RecordScenarioList.Instance.ScenarioObjectList);
				loadScheme.gameObject.SetActive(true);
                ClearAll.ClearUnUsed();
			}
        }
        else if (string.Equals(currentBtName, save)) {
            // An empty fileName means nothing has been saved yet, so a name is requested first.
            // Otherwise the file is overwritten, passing false to Write.
            if(ModelDataReadAndWrite.Instance.fileName == string.Empty) {
                GetInputBox();
            }
            else {
                ModelDataReadAndWrite.Instance.Write(ModelDataReadAndWrite.Instance.fileName, false);
            }
        }
        else if (string.Equals(currentBtName, saveAs)) {
			GetInputBox();
		}

        // Cleared after each action, so a direct call to judgeAction does not repeat the last
        // choice.
        currentBtName = string.Empty;
    }

	/// <summary>
	/// 申请InputBox并设置状态
	/// </summary>
	private void GetInputBox(){
		// The prefab is loaded once. If it cannot be loaded, no box is shown.
		if (saveGame == null) {
			saveGame=Resources.Load("BRATALIN/SaveScheme", typeof(GameObject)) as GameObject;
		}
		if (saveGame == null) {
			return;
		}
		if (inputBox == null) {
			GameObject root = NGUITools.GetRoot(gameObject);
			inputBox = NGUITools.AddChild(root, saveGame);
		}
		inputBox.SetActive(true);
	}

    private void createLog() {
        // Instantiates the Login prefab at most once.
        if (login == null) {
            login = Instantiate(Resources.Load<GameObject>("UIPref/Top/Login"));
        }
    }
}
