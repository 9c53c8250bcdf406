/*
 * Builds a scrollable grid of texture swatches for a button. Load starts LoadWWW, which unloads
 * earlier asset bundles and downloads, or takes from cache, the bundle at index 6 of VersionInfo's
 * lists. It then counts the bundle's assets and calls LoadTexture. LoadTexture keeps texture
 * assets whose lowercase file name matches the part prefix from the button name, adds each as a
 * 140 by 80 UITexture through SetTex, and gives every tagged swatch a collider. The bundle, the
 * name arrays and the last swatch live in fields shared by these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevelopEngine;

public class CreateTexture : MonoSingleton<CreateTexture>
{
    public static GameObject uiGird;
    public WWW www;
    public static int wwwCount;
    private static string[] TexName;
    public static UITexture uiTexture;
    private static string[] suffixName;
    public string url;
    private string partName;

    public void Load(GameObject gird, string buttonName)
    {
        // LoadWWW makes the swatches once the download has finished.
        StartCoroutine(LoadWWW(SelectModel.Instance.path, gird, buttonName));
    }

    public void LoadTexture(GameObject gird, string buttonName)
    {
        int firstPos = 0;   //记录显示贴图第一张的位置，方便调整后续贴图显示的位置
        // Both arrays receive the same names; suffixName entries are later replaced with short
        // names, while TexName keeps the full asset paths for LoadAsset.
        TexName = www.assetBundle.GetAllAssetNames();
        suffixName = www.assetBundle.GetAllAssetNames();
        uiGird = gird;
        string assetBundlPath = string.Empty;
        // wwwCount is set by LoadWWW just before this call, so the bundle must already be loaded.
        for (int i = 0; i < wwwCount; i++)
        {
            
            assetBundlPath = TexName[i];
            // Skips .mat assets and names without an underscore.
            if (assetBundlPath.IndexOf(".mat") == -1&&TexName[i].Contains("_"))
            {
                string fileName = TexName[i].Split('.')[0];
                suffixName[i] = fileName.Substring(fileName.LastIndexOf("/") + 1).ToLower(); 
                string[] array = suffixName[i].Split('_');
                // Drops the last underscore part of buttonName; e.g. "Wood_ZM_Btn" gives
                // "wood_zm". A button name without an underscore makes Substring throw.
                partName = buttonName.Substring(0, buttonName.LastIndexOf("_")).ToLower();
                if (partName == "wood_mb")
                {
                    partName = "wood_zm";
                }
                // A swatch is made when the short name contains partName and splits into fewer
                // than four parts, or when partName contains "all" and also contains the name's
                // first part.
                if ((suffixName[i].Contains(partName) && array.Length < 4) || (partName.ToLower().Contains("all") && partName.ToLower().Contains(array[0])))
                {
                    SetTex(i, firstPos, firstPos);
                    firstPos++;
                    // uiTexture is the swatch SetTex just created; it is named after the short
                    // asset name.
                    uiTexture.name = suffixName[i];
                }
            }
        }
        GameObject[] targets = GameObject.FindGameObjectsWithTag(SceneInfo.textureTag);
        if (targets.Length > 0)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                NGUITools.AddWidgetCollider(targets[i]);
            }
        }
    }
    void SetTex(int index, int firstPos, int count)//firstPos记录显示贴图第一张的位置，方便调整后续贴图显示的位置
    {
        // Each swatch goes under uiGird at the next free depth, so it draws above earlier ones,
        // and UIDragScrollView lets dragging it scroll the grid.
        uiTexture = NGUITools.AddWidget<UITexture>(uiGird);
        int depth = NGUITools.CalculateNextDepth(uiGird); //添加贴图的深度
        uiTexture.depth = depth;
        Texture texture = www.assetBundle.LoadAsset(TexName[index]) as Texture;
        uiTexture.mainTexture = texture;
        uiTexture.tag = SceneInfo.textureTag;
        uiTexture.width = 140;
        uiTexture.height = 80;
        uiTexture.gameObject.AddComponent<UIDragScrollView>();
    }

    private static void CreateLabel(GameObject pos, string labeText, int labelIndex)
    {
        UILabel label = NGUITools.AddChild<UILabel>(pos);
        label.transform.localPosition = new Vector3(-278.75f + 1.2f * labelIndex * uiTexture.width, 140, 0);
        label.trueTypeFont = NGUIText.dynamicFont;
        label.text = labeText;
        label.fontSize = 20;
        label.color = Color.black;

    }

    private IEnumerator addBoxCollision(UITexture texture)
    {
        texture.gameObject.AddComponent<BoxCollider>();
        texture.autoResizeBoxCollider = false;
        yield return null;
        texture.autoResizeBoxCollider = true;
    }

    private IEnumerator LoadWWW(string wwwPath, GameObject gird, string buttonName)
    {
        WWW wwwSelectModel = SelectModel.Instance.www;
        if (www != null)
        {
            if (www.assetBundle != null)
            {
                // Unloading with false frees the bundle but keeps assets already loaded from it,
                // so swatches made earlier keep their textures.
                www.assetBundle.Unload(false);
            }
            www = null;
        }
        if (www == null)
        {
            if (wwwSelectModel != null)
            {
                if (wwwSelectModel.assetBundle != null)
                {
                    wwwSelectModel.assetBundle.Unload(false);
                }
                wwwSelectModel = null;
                // Frees unreferenced assets and memory before the next bundle is fetched.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            // The version number lets Unity serve the bundle from its cache when that version was
            // downloaded before.
            www = WWW.LoadFromCacheOrDownload("http://" + VersionInfo.Instance.abPath[6],VersionInfo.Instance.abVersion[6]);
            // Yielding the WWW waits until the download has finished.
            yield return www;
            wwwCount = www.assetBundle.GetAllAssetNames().Length;
            LoadTexture(gird, buttonName);
            // The swatches come after the caller's relayout, so the grid lays them out again.
            gird.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
