/*
 * Takes a full-screen PNG screenshot when TakeButton is clicked, and handles CancelButton, which
 * hides screenButton and shows the UI root again. Take starts two coroutines: HideUI hides both
 * buttons for half a second, while TakeShot waits for the end of the frame and reads the screen
 * into a texture. TakeShot then writes the PNG to a desktop folder, or on iOS to persistent data
 * before passing it to the album. Awake needs "UI Root" with a "MainRoot" child in the scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using DevelopEngine;
public class TakeScreenShot : MonoSingleton<TakeScreenShot>
{
    public bool useReadPixels = true; //设置截图方式
    public int scale = 1; //截图区域倍数
    private Texture2D texture; //图片帖图
    private GameObject uiRoot; //UI根对象
    private String path; //截图保存路径
    private String prefix = "截图"; //截图文件名
    private GameObject takeButton; //截屏按钮
    private GameObject cancleButton;
    private string _cptrAddr;
    public GameObject screenButton;
    void Awake()
    {
        //获取UI面板根对象
        var uiRootGameobject = GameObject.Find("UI Root");
        uiRoot = uiRootGameobject.transform.Find("MainRoot").gameObject;
        takeButton = TransformHelper.FindChild(transform, "TakeButton").gameObject; //查找脚本挂载对象的按钮
        cancleButton = TransformHelper.FindChild(transform, "CancelButton").gameObject;
        if (takeButton != null) //按钮对象不为空则为其添加点击事件监听
        {
            UIEventListener.Get(takeButton).onClick = Take;
        }
        if (cancleButton != null)
        {
            UIEventListener.Get(cancleButton).onClick = Cancle;
        }
    }

    public void Take(GameObject go)
    {
        // Each coroutine runs up to its first yield at once, so HideUI has already hidden the
        // buttons when TakeShot captures at the end of the frame.
        StartCoroutine(HideUI()); //截图时隐藏UICanvas面板
        StartCoroutine(TakeShot()); //截图协程
    }

    public void Cancle(GameObject go)
    {
        if (screenButton.activeSelf == true)
        {
            screenButton.SetActive(false);
        }
        uiRoot.SetActive(true);
    }
    /// <summary>
    /// 选中方案截屏
    /// </summary>
    /// <returns>截图存储</returns>
    public IEnumerator TakeShot()
    {
        // Second-level timestamp: two shots within the same second share one file name, and the
        // later write replaces the earlier file.
        string date = DateTime.Now.ToString("yyyyMMddHHmmss"); //截图文件名
        int screenWidth = Screen.width; //获取屏幕宽高
        int screenHeight = Screen.height;
        Rect screenRect = new Rect(0, 0, screenWidth, screenHeight); //定义区域矩形
        // With useReadPixels false, nothing is captured or saved.
        if (useReadPixels) //ReadPixels方式
        {
            // ReadPixels must run after rendering has finished for the frame, hence the
            // end-of-frame wait.
            yield return new WaitForEndOfFrame(); //当前帧的结尾执行

            texture = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false); //创建一个与屏幕大小相同的贴图
            texture.ReadPixels(screenRect, 0, 0); //读取屏幕像素
            texture.Apply(); //应用像素
            byte[] bytes = texture.EncodeToPNG(); //将纹理转换为PNG数据以转换为byte[]
            // A new texture is created for each shot, so it is destroyed as soon as the PNG bytes
            // exist.
            Destroy(texture); //Texture2D内存由开发者管理

            if (!MonoSingleton<MainController>.Instance.isIOS)
            {
                String dir = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop); //获取系统桌面路径
                path = dir + "\\MUDA截图文件夹/"; //设置截图保存路径
            }
            else
            {
                path = Application.persistentDataPath + "/";
            }
            // Create also makes any missing parent folders.
            if (!Directory.Exists(path))
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                directory.Create();
            }

            File.WriteAllBytes(path + prefix + date + ".png", bytes); //创建一个file文件，进行文件写入

            if (!MonoSingleton<MainController>.Instance.isIOS)
            {
                MessageTool.Prompted("图片已保存到:桌面->MUDA截图文件夹");
            }
            else
            {
                // The PNG is written to disk first; SaveExisting then receives that file's path.
                StartCoroutine(ScreenshotManager.SaveExisting(path + prefix + date + ".png", true));
                MessageTool.Prompted("图片已保存到:相册");
            }
        }

    }
    /// <summary>
    /// 截图时隐藏UI对象协程
    /// </summary>
    private IEnumerator HideUI()
    {
        // The buttons are hidden for 0.5 seconds, which spans the end-of-frame capture.
        takeButton.SetActive(false);
        cancleButton.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        takeButton.SetActive(true);
        cancleButton.SetActive(true);
    }
}
