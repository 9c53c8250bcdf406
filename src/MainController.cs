using UnityEngine;
using DevelopEngine;

/// <summary>
/// Platform flag and the main UI root ("MainRoot", holding "UI" and "Left"), which is hidden while
/// the book scene is open.
/// </summary>
public class MainController : MonoSingleton<MainController>
{
    public bool isIOS;
    public GameObject uiMainRoot;

    void Awake()
    {
        FindMainRoot();
    }

    public void SetUIMainRoot(bool show)
    {
        FindMainRoot();
        if (uiMainRoot != null)
        {
            uiMainRoot.SetActive(show);
        }
    }

    // Falls back to the active object named "MainRoot" when the field is not set.
    void FindMainRoot()
    {
        if (uiMainRoot == null)
        {
            uiMainRoot = GameObject.Find("MainRoot");
        }
    }
}
