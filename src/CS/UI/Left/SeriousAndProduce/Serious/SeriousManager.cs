/*
 * Builds one clickable button per category inside a child UIGrid and turns clicks into product
 * filtering. setSerious resizes the reusable button pool through createSeriousItem, then names
 * each button after its seriousId. clickSerious later passes that name to ProduceManager as the
 * filter. Clicking a button marks it red and shows only its products, and clicking the marked one
 * again clears it and shows every product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PathologyCanvas.Editor;
using CS.Data.Left;

using CS.UI.Left.SeriousAndProduce.Produce;

namespace CS.UI.Left.SeriousAndProduce.Serious
{
    public class SeriousManager : MonoBehaviour
    {
        private List<GameObject> seriousItemList;
        private SeriousItem currentItem;
        private UIGrid grid;
        private UIPanel scroll;
        private GameObject buttonPrefab;
        private Color initColor = Color.black;

        public delegate void SeriousChange(string seriousID);

        public event SeriousChange OnSeriousChange;

        /// <summary>
        /// 设置大类在左侧的list列表
        /// </summary>
        /// <param name="tempList"></param>
        public void setSerious(List<SeriousItemData> tempList)
        {
            // A null list leaves the existing buttons and selection as they are.
            if (tempList == null)
            {
                return;
            }
            createSeriousItem(tempList.Count);
            // Every button starts unselected below, so no button stays the current one.
            currentItem = null;
            for (int i = 0; i < tempList.Count;i++ )
            {
                // Fewer buttons than items exist when the prefab failed to load, and the extra
                // items are then skipped.
                if(seriousItemList.Count>i)
                {
                    SeriousItemData sid = tempList[i];
                    // A null entry leaves that button with its previous name and data.
                    if (sid != null)
                    {
                        GameObject button = seriousItemList[i];
                        button.name = sid.seriousId;
                        button.GetComponent<SeriousItem>().SetData(tempList[i]);
                        button.GetComponent<SeriousItem>().SetColor(initColor);
                    }
                }
            }
        }

        /// <summary>
        /// Brings the pool to exactly ln buttons. For example, with 5 buttons and ln 3 the last two
        /// are destroyed and the method returns, while with ln 7 the five are kept and two are
        /// added.
        /// </summary>
        private void createSeriousItem(int ln = 0)
        {
            if (buttonPrefab == null)
            {
                buttonPrefab = Resources.Load("UIPref/Left/SeriousAndProduce/Serious/SeriousButton") as GameObject;
            }

            if (seriousItemList == null)
            {
                seriousItemList = new List<GameObject>();
            }
            else
            {
                // Removing from the end keeps the remaining buttons at the indexes setSerious
                // pairs with the data list.
                while (ln < seriousItemList.Count)
                {
                    grid.RemoveChild(seriousItemList[seriousItemList.Count - 1].transform);
                    Destroy(seriousItemList[seriousItemList.Count - 1]);

                    seriousItemList.RemoveAt(seriousItemList.Count - 1);
                }
                grid.repositionNow = true;
                // After trimming, an equal count means no button has to be created.
                if (ln == seriousItemList.Count)
                {
                    return;
                }
            }
            // The grid is looked up among the children on first use and then kept.
            if (grid == null)
            {
                grid = gameObject.GetComponentInChildren<UIGrid>();
            }
            // If no prefab exists at the resources path, no button is created.
            if (!buttonPrefab)
            {
                return;
            }

            int j = seriousItemList.Count;
            for (int i = j; i < ln; i++)
            {
                GameObject button = Instantiate(buttonPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;

                if (button)
                {
                    
                    if (grid != null)
                    {
                        grid.AddChild(button.transform);
                        // The scale is forced to one after the button is added to the grid.
                        button.transform.localScale = Vector3.one;
                    }
                    seriousItemList.Add(button);
                    grid.repositionNow = true ;
                    // Only newly created buttons get the handler, and reused buttons keep the one
                    // set when they were made.
                    UIEventListener.Get(button).onClick = clickSerious;
                }
            }
            if (grid != null)
            {
                grid.repositionNow = true;
            }
        }

        /// <summary>
        /// 点击大类事件
        /// </summary>
        /// <param name="target"></param>
        private void clickSerious(GameObject target)
        {
            SeriousItem curSeriousItem = target.GetComponent<SeriousItem>();

            // A second click on the selected button toggles it off.
            if (currentItem == curSeriousItem)
            {
                currentItem.SetColor(initColor);
                ProduceManager.Instance.showProduceBySerious();
                currentItem = null;
            }
            else
            {
                if (currentItem)
                {
                    currentItem.SetColor(initColor);
                }

                currentItem = curSeriousItem;
                currentItem.SetColor(Color.red);
                // The button's name is the seriousId set in setSerious, so it serves as the filter
                // key.
                ProduceManager.Instance.showProduceBySerious(target.name);
            }
        }

        /// <summary>
        /// 创建滚动区域
        /// </summary>
        private void CreateScroll()
        {
            // Creates the panel only once with depth 13 and moves the grid under it if the grid is
            // already known, so later calls change nothing.
            if (scroll == null)
            {
                GameObject scrollObj = new GameObject("scroll");
                scroll = scrollObj.AddComponent<UIPanel>();
                scroll.depth = 13;

                scroll.gameObject.transform.parent = gameObject.transform;
                if (grid)
                {
                   grid.gameObject.transform.parent = scroll.gameObject.transform;
                }  
            }
        }
    }
}
