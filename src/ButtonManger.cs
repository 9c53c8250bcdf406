/*
 * Wires the toolbar buttons of an NGUI interface to their actions. Awake finds child buttons by
 * name and attaches click handlers, and the public methods also serve other UI callers.
 * Multi-select and ranging act only while LookTypeSwitch reports "2D": multi-select drives a
 * FunctionalControl and shows a highlight sprite, and ranging switches a Ranging component on the
 * main camera and locks camera movement until it is cleared. Other handlers toggle full screen,
 * show a photo overlay, load an additive scene, open the distribution-wall scene, and run the quit
 * flow, which prompts through a CloseExit dialog while saveState is set.
 */
using UnityEngine;
using System;
using CS.Scene;
using CS.Drag;
using CS.UI;
using CS.UI.Right.LookType;
using CS.UI.Right;
using CS.Data.Left;
using CS.Data;
using CS.UI.Left.SeriousAndProduce.Produce;
using UnityEngine.SceneManagement;

public class ButtonManger : MonoBehaviour {
    private GameObject photoButton;
    public GameObject showCamera;
    /// <summary>
    /// 背景幕
    /// </summary>
    public GameObject cameraBG;
    public GameObject black;

    /// <summary>
    /// 分布图
    /// </summary>        
    public GameObject drawWall;

    /// <summary>
    /// 搜索输入框
    /// </summary>
    public UIInput inputSearch;
    /// <summary>
    /// UI界面Root
    /// </summary>
    public GameObject uiRoot;

    GameObject close;
    CloseExit exit;
    /// <summary>
    /// 退出提示
    /// </summary>
    UIPlayTween remind;
    /// <summary>
    /// 测距
    /// </summary>
    Ranging range;
    GameObject rangingButton;
    GameObject room;
    GameObject fullScreenButton;
    GameObject windowButton;
    /// <summary>
    /// 保存提示
    /// </summary>
    UILabel remindLabel;
    GameObject mainRoot;
    /// <summary>
    /// 版本更新内容
    /// </summary>
    public GameObject helpTextBG;

    GameObject atlas;
    /// <summary>
    /// 复选按钮
    /// </summary>
    public GameObject Multiple;
    /// <summary>
    /// 复选按钮背景贴图
    /// </summary>
    public GameObject MultipleBG;

    /// <summary>
    /// Created in Awake and again lazily in CancelMul, so CancelMul still works if it is called
    /// before Awake has run.
    /// </summary>
    FunctionalControl function;
    /// <summary>
    /// 多选状态
    /// </summary>
    public bool isMul;

    /// <summary>
    /// 板材选择类型
    /// </summary>
    public GameObject Top;

    /// <summary>
    /// 测距清除时使用的测距组件
    /// </summary>
    Ranging ranging;

    void Awake() {
        isMul = false;
        function = new FunctionalControl();

        // drawWall is an inspector reference, so its listener is attached without a null check,
        // unlike the buttons found below.
        UIEventListener.Get(drawWall).onClick = DrawWall;
        remind = TransformHelper.FindChild(transform, "SaveRemind").GetComponent<UIPlayTween>();
        remindLabel = TransformHelper.FindChild(transform, "RemindLabel").GetComponent<UILabel>();
        rangingButton = TransformHelper.FindChild(transform, "RangingButton").gameObject;
        photoButton = TransformHelper.FindChild(transform, "CameraButton").gameObject;

        fullScreenButton = TransformHelper.FindChild(transform, "FullScreenButton").gameObject;
        // windowButton is the "Sprite" child of the full-screen button, and FullScreenButton flips
        // it on every click.
        windowButton = TransformHelper.FindChild(fullScreenButton.transform, "Sprite").gameObject;

        atlas = TransformHelper.FindChild(transform, "Atlas").gameObject;
        // Multiple and MultipleBG are public, but the children found by name here replace whatever
        // the inspector assigned.
        Multiple = TransformHelper.FindChild(transform, "Multiple").gameObject;
        MultipleBG = TransformHelper.FindChild(Multiple.transform, "Sprite").gameObject;

        // Looked up by scene-wide name; TextShow parents the help panel under it.
        mainRoot = GameObject.Find("MainRoot");

        // Each listener is attached only when its button reference is non-null.
        if (rangingButton != null) {
            UIEventListener.Get(rangingButton).onClick = Range;
        }
        if (photoButton != null) {
            UIEventListener.Get(photoButton).onClick = CameraClick;
        }
        if (fullScreenButton != null) {
            UIEventListener.Get(fullScreenButton).onClick = FullScreenButton;
        }
        if (atlas != null) {
            UIEventListener.Get(atlas).onClick = LoadAtlas;
        }
        if(Multiple != null) {
            UIEventListener.Get(Multiple).onClick = MultipleChoce;
        }

        // Adds a GlobalButtonManger component to this same object each time Awake runs.
        transform.gameObject.AddComponent<GlobalButtonManger>();
    }

    /// <summary>
    /// 全屏按钮点击
    /// </summary>
    /// <param name="go">传入的物体gameObject</param>
    public void FullScreenButton(GameObject go) {
        // The sprite and the screen mode are each inverted on every click.
        windowButton.SetActive(!windowButton.activeSelf);
        Screen.fullScreen = !Screen.fullScreen;
    }
    /// <summary>
    /// 显示或隐藏版本更新内容
    /// </summary>
    public void TextShow() {
        // The first call only instantiates the panel under mainRoot, at zero local position and
        // unit scale; each later call flips its active state.
        if (helpTextBG == null) {
            helpTextBG = GameObject.Instantiate(Resources.Load<GameObject>("UIPref/Top/HelpTextBG"));
            helpTextBG.transform.parent = mainRoot.transform;
            helpTextBG.transform.localPosition = Vector3.zero;
            helpTextBG.transform.localScale = Vector3.one;
        }
        else {
            helpTextBG.SetActive(!helpTextBG.activeSelf);
        }
    }

    /// <summary>
    /// 拍照(创建摄像机)按钮点击处理
    /// </summary>
    /// <param name="go">传入的物体gameObject</param>
    public void CameraClick(GameObject go) {
        // The overlay is parented under the data parent that TransformHelper finds from uiRoot,
        // not under uiRoot itself, so it stays visible when uiRoot is hidden.
        GameObject dataRoot = TransformHelper.FindDataParent(uiRoot);
        if (showCamera == null) {   //创建拍照按钮
            showCamera = GameObject.Instantiate(Resources.Load<GameObject>("UIPref/Top/ScreenButton"));
            showCamera.transform.parent = dataRoot.transform;
            showCamera.transform.position = Vector3.zero;
            showCamera.transform.localScale = new Vector3(1, 1, 1);
            uiRoot.SetActive(false);
        }
        else{   //取消拍照按钮
            // Whichever branch runs, showCamera ends up active and uiRoot hidden.
            showCamera.SetActive(false);
            uiRoot.SetActive(false);
            showCamera.gameObject.SetActive(true);
        }

        //开启相机CameraRoam脚本
        if (Camera.main.GetComponent<CameraRoam>() != null) {
            Camera.main.GetComponent<CameraRoam>().enabled = true;
        }
    }
    /// <summary>
    /// 搜索按钮
    /// </summary>
    public void Search() {
        if (inputSearch != null) {
            Debug.Log(inputSearch.value);
        }
    }

    /// <summary>
    /// 展开Atlas图集视图
    /// </summary>
    /// <param name="go">传入的物体gameObject</param>
    void LoadAtlas(GameObject go) {
        // Additive mode keeps the current scene loaded alongside "MyBool", and MainController then
        // hides the main UI root.
        SceneManager.LoadScene("MyBool", LoadSceneMode.Additive);
        MainController.Instance.SetUIMainRoot(false);
    }

    #region 自定义按钮
    /// <summary>
    /// 画分布图
    /// </summary>
    /// <param name="target">传入的物体gameObject</param>
    public void DrawWall(GameObject target = null) {
        // While ProduceManager reports zero products, a message asks the user to wait for the
        // product list to load, and the scene is not opened.
        if(ProduceManager.Instance.GetProduceNum() == 0) {
            MessageTool.Begin();
            MessageTool.LastingRemind("请等待产品列表,加载完成");
            MessageTool.End(1f);
            return;
        }
        Scenes.Instance.showScene("drawWallScene");
    }

    public void MultipleChoce(GameObject go) {
        // Acts only in the "2D" look type. Multi-select starts when isMul is false and the
        // highlight is hidden. It is cancelled when isMul is true. If isMul is false but the
        // highlight is already showing, the click does nothing.
        string key = LookTypeSwitch.Instance.CurrentLookType;
        if(key == "2D") {
            if(!isMul && !MultipleBG.activeSelf) {
                function.MultiSelect();
                isMul = true;
                MultipleBG.SetActive(true);
            }
            else if(isMul) {
                CancelMul();
            }
        }
    }

    /// <summary>
    /// 取消多选按钮状态
    /// </summary>
    public void CancelMul() {
        if(function == null) {
            function = new FunctionalControl();
        }
        function.Recover();
        isMul = false;
        // MultipleBG is found again when it is null, so the highlight can be hidden even if Awake
        // has not set it.
        if(MultipleBG == null) {
            MultipleBG = TransformHelper.FindChild(Multiple.transform, "Sprite").gameObject;
        }
        MultipleBG.SetActive(false);
    }


    /// <summary>
    /// 测距
    /// </summary>
    /// <param name="go">传入的物体gameObject</param>
    public void Range(GameObject go) {
        // Only in "2D": the active state of the Ranging sprite decides the direction. If it is
        // showing, ranging is cleared and camera movement is restored. Otherwise ranging is armed
        // and the camera is locked so that clicks place points.
        string key = LookTypeSwitch.Instance.CurrentLookType;
        if(key == "2D") {
            range = Camera.main.GetComponent<Ranging>();
            if(range.sprite.activeSelf) {
                RangingClear();
                LookTypeSwitch.Instance.SetCameraMove(true);
            }
            else {
                range.sprite.SetActive(true);
                range.IsReady = true;
                range.rangeBG = true;
                LookTypeSwitch.Instance.SetCameraMove(false);
            }
        }
    }

    /// <summary>
    /// Caches the main camera's Ranging in its own field, separate from the one Range uses, and
    /// returns quietly if the camera has none.
    /// </summary>
    public void RangingClear() {
        if(ranging == null) {
            ranging = Camera.main.GetComponent<Ranging>();
        }
        if(ranging == null) {
            return;
        }
        ranging.sprite.SetActive(false);
        ranging.isDraw = false;
        ranging.isMove = false;
        ranging.IsReady = false;
        // Drops the measured points and blanks the three distance labels, so the next measurement
        // starts empty.
        ranging.pointList.Clear();
        ranging.disTest1.GetComponent<UILabel>().text = string.Empty;
        ranging.disTest2.GetComponent<UILabel>().text = string.Empty;
        ranging.disTest3.GetComponent<UILabel>().text = string.Empty;
        ranging.rangeBG = false;
        // Sets SelectObject.ThisState to true once ranging ends.
        SelectObject.Instance.ThisState = true;
    }
    #region 公共 
    /// <summary>
    /// 退出
    /// </summary>
    public void Exit() {
        bool isOpen = false;
        // When saveState is false, the application quits at once, and isOpen keeps the dialog text
        // below from being set.
        if(SelectModeDataDictionary.Instance.saveState == false) {
            isOpen = true;
            Application.Quit();
            print("关闭了");
        }
        else if(exit == null) {
            GameObject root = NGUITools.GetRoot(gameObject);
            var prefab = Resources.Load("BRATALIN/AnchorClose") as GameObject;
            GameObject closeDialog = NGUITools.AddChild(root, prefab);
            exit = closeDialog.GetComponent<CloseExit>();
        }
        else {
            exit.gameObject.SetActive(true);
        }
        // An empty fileName means the project has never been saved, so compileState is false.
        // Otherwise the prompt names the file without its extension; for example, "plan.xml" is
        // split at '.' to give "plan".
        if(ModelDataReadAndWrite.Instance.fileName == string.Empty && !isOpen) {//从未保存
            exit.SetLabelDescribe("当前项目未保存，是否需要退出");
            exit.compileState = false;
        }
        else if(!isOpen) {//已保存
            exit.SetLabelDescribe("是否在关闭之前存储对\""+ ModelDataReadAndWrite.Instance.fileName.Split('.')[0]+"\"的更改");
            exit.compileState = true;
        }
    }
    /// <summary>
    /// 倒计时提示保存
    /// </summary>
    /// <param name="time">时间分钟</param>
    public void ShowRemind(string time) {
        // Plays the reminder tween and fills in the minutes; for time "10" the label reads
        // "您已经超过10分钟未保存了".
        remind.Play(true);
        remindLabel.text = "您已经超过" + time + "分钟未保存了";
    }
    #endregion
    #endregion 
}
