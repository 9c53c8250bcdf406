/*
 * Lets the user change the texture tiling of a floor, ceiling or wall with a pop-up scroll bar. In
 * the perspective view, a right click that does not move the mouse picks the surface under the
 * cursor. It places the bar there and seeds the bar from the current tiling. On later frames,
 * while the bar is visible, its value times two is written to both tiling axes of the picked
 * material, or of every wall material. Clicking anything but the bar, or turning the scroll wheel,
 * hides the bar again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CS.CreateSpace.Space;
/// <summary>
/// 设置模型贴图大小
/// </summary>
namespace CS.Drag
{
    public class SetChartletSize : MonoBehaviour
    {
        RaycastHit hit;
        Vector3 mouseDownPoint;
        Vector3 mouseUpPoint;
        GameObject scrollBarPrefab;
        UIScrollBar scrollBar;//贴图大小滚动条
        Vector2 tiling;//贴图重铺次数

        Material mate;
        List<Material> wallMate = new List<Material>();

        bool isWall = false;

        void Update()
        {
            // The press position is kept so the release can tell a click from a right-drag. A
            // press on anything but the bar also hides an open bar.
            if (Input.GetMouseButtonDown(1) && !Camera.main.orthographic)
            {
                mouseDownPoint = Input.mousePosition;

                if (scrollBarPrefab != null && UICamera.Raycast(Input.mousePosition, out hit))
                {
                    if (hit.collider.tag != SceneInfo.barTag)
                    {
                        scrollBarPrefab.SetActive(false);
                    }
                }
            }

            if (Input.GetMouseButtonDown(0) && scrollBarPrefab != null)
            {
                if (UICamera.Raycast(Input.mousePosition, out hit))
                {
                    if (hit.collider.tag != SceneInfo.barTag)
                    {
                        
                        scrollBarPrefab.SetActive(false);
                    }
                }
            }

            if (Input.GetAxis("Mouse ScrollWheel") != 0 && scrollBarPrefab != null)
            {
                scrollBarPrefab.SetActive(false);
            }

            // Only a release at exactly the press position counts, and only when no touches are
            // active.
            if (Input.GetMouseButtonUp(1) && Input.touchCount == 0)
            {
                mouseUpPoint = Input.mousePosition;
                if (mouseDownPoint == mouseUpPoint)
                {
                    if (UICamera.Raycast(Input.mousePosition, out hit))
                    {
                        if (hit.collider.tag == SceneInfo.floorTag)
                        {
                            Initialize();
                            isWall = false;
                            // Renderer.material gives this renderer its own material instance, so
                            // only the clicked surface is retiled.
                            mate = hit.collider.GetComponent<MeshRenderer>().material;
                            // The bar value is half the tiling, so tiling 0 to 2 maps to 0 to 1;
                            // for example, tiling 1.5 sets the bar to 0.75.
                            scrollBar.value = mate.mainTextureScale.x / 2;
                        }
                        else if (hit.collider.tag == SceneInfo.ceilingTag)
                        {
                            Initialize();
                            isWall = false;
                            mate = hit.collider.GetComponent<MeshRenderer>().material;
                            scrollBar.value = mate.mainTextureScale.x / 2;
                        }
                        else if (hit.collider.tag == SceneInfo.wallTag)
                        {
                            Initialize();
                            // Wall mode edits the whole list of wall materials as a group and
                            // seeds the bar from the first one, so the list has to hold at least
                            // one material here.
                            wallMate = CreateSpaces.Instance.spaceMan.GetWallMaterial(null);
                            isWall = true;
                            scrollBar.value = wallMate[0].mainTextureScale.x / 2;
                        }
                    }
                }
            }

            // Runs every frame while the bar is shown, so moving the bar retiles the surface live;
            // both axes get the same value.
            if (scrollBar != null && mate != null &&!isWall && scrollBarPrefab.activeSelf )
            {
                tiling = new Vector2(scrollBar.value * 2, scrollBar.value * 2);
                mate.mainTextureScale = tiling;
            }

            if (scrollBar != null && wallMate.Count > 0 &&isWall && scrollBarPrefab.activeSelf )
            {
                tiling = new Vector2(scrollBar.value * 2, scrollBar.value * 2);
                for (int i = 0; i < wallMate.Count; i++)
				{
					wallMate[i].mainTextureScale = tiling;
				}
               
            }
        }

        /// <summary>
        /// 加载scrollbar 位置初始化
        /// </summary>
        void Initialize()
        {
            Vector3 scrollPoint = UICamera.mainCamera.ScreenToWorldPoint(mouseUpPoint);
            if (scrollBarPrefab == null)
            {
               // StartCoroutine runs Load up to its first yield at once, so scrollBarPrefab is
               // already assigned when GetComponent runs below.
               StartCoroutine(Load(scrollPoint));
            }
            else
            {
                scrollBarPrefab.SetActive(true);
            }

            scrollBar = scrollBarPrefab.GetComponent<UIScrollBar>();
            scrollBarPrefab.transform.position = scrollPoint;
        }

        IEnumerator Load(Vector3 point)
        {
            scrollBarPrefab = Instantiate(Resources.Load("BRATALIN/SetChartletScrollBar"), point, Quaternion.identity) as GameObject;
             NGUITools.AddChild(scrollBarPrefab);
            // Tagging every part with the bar tag is what lets the click checks in Update leave
            // the bar open when the bar itself is hit.
            TransformHelper.AddTagAll(SceneInfo.barTag, scrollBarPrefab);
            // Waits one frame, then sets the position again after AddChild.
            yield return null;
            scrollBarPrefab.transform.position = point;
        }
    }
}
