// MainSence's parts for drawing the room, building it and viewing it (jobs D1-D6), as the scene
// holds them: the UI camera, the draw scene view (Scenes.drawWallPref), the place the view switch
// puts its buttons, the room builder, the lights and the main camera's selection script.
using System.IO;
using CS.CreateSpace.Space;
using CS.Drag;
using CS.Scene;
using CS.UI.Right.LookType;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        /// <summary>Adds the parts to MainSence, whose MainRoot (under "UI Root") holds "UI", hidden while drawing.</summary>
        static void BuildDrawParts(GameObject mainRoot, GameObject camera)
        {
            // NGUI's root scales a 1536 pixel high screen to the 2 units its camera sees (the UI
            // layer, from -10 to 10 in depth).
            Transform uiRoot = mainRoot.transform.parent;
            uiRoot.localScale = Vector3.one * (2f / 1536f);
            GameObject uiCamera = Add("Camera", uiRoot);
            Camera eye = uiCamera.AddComponent<Camera>();
            eye.orthographic = true;
            eye.orthographicSize = 1f;
            eye.nearClipPlane = -10f;
            eye.farClipPlane = 10f;
            eye.cullingMask = 1 << 5;
            eye.depth = 1f;
            uiCamera.AddComponent<UICamera>();

            Add("Right", mainRoot.transform.Find("UI").gameObject);

            GameObject controllers = Add("Controllers", (Transform)null);
            controllers.AddComponent<CommentData>();
            Scenes scenes = controllers.AddComponent<Scenes>();
            scenes.drawWallPref = Resources.LoadView(Path.Combine(World.Root, "host", "DrawWallScene.prefab"));
            scenes.roomPlane2D = Add("RoomPlane2D", (Transform)null);
            controllers.AddComponent<LookTypeSwitch>();
            controllers.AddComponent<CreateSpaces>();
            controllers.AddComponent<SceneManager>();
            controllers.AddComponent<LightController>();
            camera.AddComponent<SelectObject>();
        }
    }
}
