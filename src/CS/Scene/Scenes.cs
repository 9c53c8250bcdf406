/*
 * Switches the visible interface between two roots: a main scene found under the main controller's
 * UI root, and a draw-wall scene that is created from a prefab on first use. Awake must run before
 * showScene, because it finds mainScene and builds the vector canvas that showScene later hides or
 * shows. Each switch hides the current root, runs the resets for the target and then activates it.
 * roomPlane2D is laid at 0 degrees for drawing and 90 degrees for the main scene, and the ambient
 * occlusion effect is turned off or on when one is set.
 */
using UnityEngine;
using System.Collections.Generic;
using CS;
using CS.Scene;
using CS.CreateSpace.Space;
using CS.UI.Right.DrawRoom;
using CS.Data.SpaceData;
using CS.Data;
using UnityStandardAssets.ImageEffects;
using CS.UI.Right.LookType;
using CS.UI.Left.Count;
using CS.UI;
using DevelopEngine;

namespace CS.Scene
{
    public class Scenes : MonoSingleton<Scenes>
    {
        /// <summary>
        /// These are the only names showScene acts on. For any other name the current root is
        /// hidden and then shown again unchanged.
        /// </summary>
        public const string drawStr = "drawWallScene";
        public const string mainSceneStr = "mainScene";
        /// <summary>   
        /// 3d场景的根对象   
        /// </summary>   
        private Dictionary<string, GameObject> scene = new Dictionary<string, GameObject>();

        /// <summary>   
        /// 当前场景对象   
        /// </summary>   
        private GameObject currentScene;
        /// <summary>
        /// The "UI" child of the main controller's UI root, resolved in Awake.
        /// </summary>
        private GameObject mainScene;
        public GameObject drawWallPref;
        public GameObject drawWallScene;

		void Awake () {
			mainScene = TransformHelper.FindChild(MonoSingleton<MainController>.Instance.uiMainRoot.transform, "UI").gameObject;

			// A camera-space canvas on the Default layer, shown only while the draw-wall scene is
			// active.
			vectorCanvas=new GameObject("VectorCanvas");
			vectorCanvas.layer = LayerMask.NameToLayer("Default");
			Canvas canvas = vectorCanvas.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
		}

		public GameObject roomPlane2D;
		public GameObject vectorCanvas;
		ScreenSpaceAmbientOcclusion ssao;
        /// <summary>   
        /// 显示特定场景   
        /// </summary>   
        /// <param name="scenename">场景名称</param>   
        public void showScene(string scenename)
        {
            // Leaving the main scene resets the look-type camera, its room and the counts, and
            // this also runs when switching from the main scene to itself.
            if (mainScene.activeSelf) {
                MonoSingleton<LookTypeSwitch>.Instance.resetCamercal();
                MonoSingleton<LookTypeSwitch>.Instance.destroyRoom();
                MonoSingleton<LookTypeSwitch>.Instance.RemovCamera();
                MonoSingleton<CountManager>.Instance.ResetCount();
            }
            // On the first call nothing is current yet, so the main scene is treated as the one to
            // hide.
            if (currentScene == null)
            {
                currentScene = mainScene;
            }
            if (currentScene)
            {
                currentScene.SetActive(false);
            }
            switch (scenename)
            {
                // Space data and the space manager are cleared before the draw scene is created or
                // reused, so drawing starts from an empty room.
                case drawStr:
                    SpaceData.Instance.Reset();
                    MonoSingleton<CreateSpaces>.Instance.spaceMan.Empty();
                    ClearAll.ClearUnUsed();
					createDrawWallScene();
                    currentScene = drawWallScene;
                    // The draw scene must have a "DrawMenu" child carrying a DrawRoomManager, or
                    // this line throws.
                    drawWallScene.transform.Find("DrawMenu").GetComponent<DrawRoomManager>().resetDrawRoom();
                    SetBgEulerAnglesX();
                    vectorCanvas.SetActive(true);
                    MonoSingleton<UIController>.Instance.ShowUI();
                    MonoSingleton<LightController>.Instance.SetSunByType(LightController.StatusLight.DrawCube);
                    // Drawing uses a solid background colour instead of whatever the main camera
                    // cleared to before.
                    Camera.main.clearFlags = CameraClearFlags.SolidColor;
                    if (ssao != null)
                    {
                        ssao.enabled = false;
                    }
                    break;
                case mainSceneStr:
                    MonoSingleton<LookTypeSwitch>.Instance.SetGameobjectActive(true);
                    currentScene = mainScene;
                    vectorCanvas.SetActive(false);
                    SetBgEulerAnglesX(90);
                    if (ssao != null)
                    {
                        ssao.enabled = true;
                    }
                    break;
                default:
                    break;
            }
            if (currentScene)
            {
                currentScene.SetActive(true);
            }
        }
        /// <summary>
        /// Only the X angle is set, and Y and Z are forced to 0. For example, the call with 90
        /// turns the plane to (90, 0, 0).
        /// </summary>
        public void SetBgEulerAnglesX(float eulerAnglesX = 0)
        {
            if (roomPlane2D != null)
            {
                roomPlane2D.transform.eulerAngles = new Vector3(eulerAnglesX, 0, 0);
            }
        }
        private void createDrawWallScene() {
            // The prefab is instantiated only once, and later visits reuse the same drawWallScene.
            if (drawWallPref != null&&drawWallScene==null)
            {
                drawWallScene = Instantiate(drawWallPref, Vector3.zero, Quaternion.identity);
                // Scale and position are reset after parenting because the parent change keeps the
                // world transform, and the object must sit at the origin of "UI Root".
                drawWallScene.transform.parent = GameObject.Find("UI Root").transform;
                drawWallScene.transform.localScale = Vector3.one;
                drawWallScene.transform.localPosition = Vector3.zero;
            }
        }
    }
}
