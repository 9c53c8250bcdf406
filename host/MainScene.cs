// The update check scene and the main scene, as far as the start of the program reaches them.
using CS.UI.Left.ProduceType;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        /// <summary>The update check: the UI root for messages and CheckUpdates (VersionInfo and SelectModel make themselves).</summary>
        static void BuildCheckUpdates()
        {
            Add("UI Root", (Transform)null);
            Add("CheckUpdates", (Transform)null).AddComponent<CheckUpdates>();
        }

        /// <summary>The main scene: camera, the UI root with MainRoot (UI, Left) and the catalogue type tabs.</summary>
        static void BuildMainSence()
        {
            GameObject camera = Add("Main Camera", (Transform)null);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            GameObject uiRoot = Add("UI Root", (Transform)null);
            uiRoot.layer = 5;
            GameObject mainRoot = Add("MainRoot", uiRoot);
            Add("UI", mainRoot);
            GameObject left = Add("Left", mainRoot);
            GameObject types = Add("ProduceType", left);
            types.AddComponent<UISprite>();
            GameObject grid = Add("Grid", types);
            foreach (string type in new[] { "window", "environment", "product", "decoration" }) Add("select", Add(type, grid));
            types.AddComponent<ProduceTypeManager>();
            BuildCatalogue(left, camera);
            Add("MainController", (Transform)null).AddComponent<MainController>().uiMainRoot = mainRoot;
            BuildDrawParts(mainRoot, camera);
            BuildTopBar(mainRoot, camera);
            BuildEditParts(mainRoot);
        }
    }
}
