/*
 * Shows a texture panel under the ChangeTex object for the part button currently chosen in
 * SelectPart, and relies on Start having found ChangeTexFram before ChangeTex runs. Each panel is
 * named after its button plus "ui". Switching to another part hides the previous part's panel and
 * then shows or creates the current one. Clicking the same part again toggles its panel. While
 * uiRoot is null, a call only creates the first panel.
 */
using UnityEngine;
using DevelopEngine;

public class TexButton : MonoSingleton<TexButton>{
    public GameObject uiRoot;
    public GameObject lastUiRoot;
    public int texRootCount;
    
    GameObject curRoot;
    string curUiName;
    string lastUiName;
    private GameObject MainRoot;
    public GameObject ChangeTexFram;

    void Start() {
        MainRoot = GameObject.Find("MainRoot");
        ChangeTexFram = GameObject.Find("ChangeTex");
    }

    public void ChangeTex() {
        if (uiRoot != null) {
            curUiName = MonoSingleton<SelectPart>.Instance.buttonName + "ui";
            lastUiName = MonoSingleton<SelectPart>.Instance.lastButtonName + "ui";

            if (MonoSingleton<SelectPart>.Instance.lastButtonName != MonoSingleton<SelectPart>.Instance.buttonName) {
                // The previous part's panel must already exist here, or this lookup fails.
                lastUiRoot = ChangeTexFram.transform.FindChild(lastUiName).gameObject;
                lastUiRoot.SetActive(false);
             
                // A new panel is made only for a part that has none yet; otherwise the
                // existing panel is looked up by name and shown.
                if (ChangeTexFram.transform.FindChild(curUiName) == null) {
                    InstanceUIRoot();
                } else {
                    curRoot = ChangeTexFram.transform.FindChild(curUiName).gameObject;
                    curRoot.SetActive(true);
                }
            } else {
                curRoot = ChangeTexFram.transform.FindChild(curUiName).gameObject;
                // Same button clicked again, so a shown panel becomes hidden and a hidden one
                // shown.
                curRoot.SetActive(!curRoot.activeSelf);
            }
        }
        if (uiRoot == null) {
            InstanceUIRoot();
            curRoot = GameObject.Find(uiRoot.name);
        }
    }

    public void InstanceUIRoot() {

        uiRoot = Instantiate(Resources.Load("Jy/pref/UI Root(texture)")) as GameObject;
        uiRoot.transform.parent = ChangeTexFram.transform;
        uiRoot.transform.localPosition = Vector3.zero;
        uiRoot.transform.localScale = Vector3.one;
        // Finds the clone again by its default name before it is renamed below.
        uiRoot = GameObject.Find("UI Root(texture)(Clone)");
        // Counts the panels created so far.
        texRootCount++;
        uiRoot.name = MonoSingleton<SelectPart>.Instance.buttonName + "ui";
    }
}
