/*
 * Keeps the purchase list: a pool of CountItem rows under a UIGrid and a running total label.
 * Awake loads the row prefab and builds initCountNum empty rows. addProduce takes the product that
 * ProduceItem stores in ItemData on press and passes it to SpaceData. It then offers the product
 * to the rows in list order until one claims it, or creates a new row if none does. After that it
 * adds or subtracts the price on the total, tops the list back up to initCountNum rows and re-adds
 * them to the grid in list order. ResetCount trims the pool back to initCountNum rows and clears
 * them and the total.
 */
using UnityEngine;
using System.Collections.Generic;
using DevelopEngine;

namespace CS.UI.Left.Count
{
    public class CountManager : MonoSingleton<CountManager>
    {
        //金额数量列表
        List<GameObject> countItemList;
        /// <summary>
        /// Row prefab, loaded once in Awake. When it is missing, createItem returns null.
        /// </summary>
        GameObject itemGameObj;
        UIGrid grid;
        /// <summary>
        /// The product the next addProduce call works on. Each call to ProduceItem's press handler
        /// replaces it with a fresh clone.
        /// </summary>
        Data.Left.ProduceItemData itemData;

        public Data.Left.ProduceItemData ItemData
        {
            get { return itemData; }
            set { itemData = value; }
        }

        public UILabel totalLabel;

        /// <summary>
        /// The number of rows built in Awake, and the minimum that addProduce and ResetCount keep.
        /// </summary>
        int initCountNum = 8;

        void Awake()
        {
            grid = gameObject.GetComponentInChildren<UIGrid>();

            itemGameObj = Resources.Load("UIPref/Left/Count/CountItem") as GameObject;

            countItemList = new List<GameObject>();

            for (int i = 0; i < initCountNum; i++)
            {
                createItem();
            }
        }

        GameObject createItem()
        {
            GameObject row = null;
            if (itemGameObj != null)
            {
                // Each new row is spawned at the manager's position and then handed to the grid,
                // which lays it out.
                row = Instantiate(itemGameObj, this.gameObject.transform.position, Quaternion.identity) as GameObject;
            }

            if (row)
            {
                countItemList.Add(row);

                if (grid)
                {
                    grid.AddChild(row.transform);
                }

                // The scale is forced to one after parenting, so every row shows at the same unit
                // scale whatever its parent.
                row.transform.localScale = Vector3.one;
            }

            if (grid) grid.repositionNow = true;

            return row;
        }

        public void addProduce(bool addBol = true)
        {
            CS.Data.SpaceData.SpaceData.Instance.SetModelInfor(itemData, addBol, null);

            if (itemData == null) { return; }

            bool claimed = false;

            // The first row whose setText returns true handles the product, and the loop stops
            // there.
            for (int i = 0; i < countItemList.Count; i++)
            {
                GameObject countGameObj = countItemList[i];
                if (countGameObj != null)
                {
                    CountItem countItem = countGameObj.GetComponent<CountItem>();
                    if (countItem) { claimed = countItem.setText(itemData, addBol); }

                    if (claimed)
                    {
                        // The claiming row has just dropped to zero, so it is taken out of the
                        // list and the grid and destroyed. The break right after means the list is
                        // not read again in this loop after the removal.
                        if (countItem.produceNum.text == string.Empty)
                        {
                            GameObject row = countItem.gameObject;
                            countItemList.Remove(row);
                            grid.RemoveChild(row.transform);
                            Destroy(row);
                            countItem = null;
                            row = null;
                        }

                        break;
                    }
                }
            }

            // No row owned the product and none was free, so a new row is appended to hold it.
            if (!claimed)
            {
                GameObject row = createItem();
                CountItem countItem = row.GetComponent<CountItem>();
                countItem.setText(itemData);
            }

            string messageStr = totalLabel.text;
            // The total is read back from the label as a float. An empty label counts as 0.
            float oldNum = string.IsNullOrEmpty(messageStr) ? 0 : float.Parse(messageStr);
            float curNum = itemData.price;

            // A removal subtracts the absolute price. For example, a total of "30" with a price of
            // 12 removed becomes "18".
            if (!addBol) { curNum = -1 * Mathf.Abs(curNum); }

            totalLabel.text = (curNum + oldNum).ToString();

            // Refills the pool after a row was destroyed. For example, 8 rows minus 1 leaves 7, so
            // one empty row is added at the end.
            while (countItemList.Count < initCountNum)
            {
                GameObject row = createItem();
                CountItem countItem = row.GetComponent<CountItem>();
            }

            // Each row is re-added at its list index, so the grid order follows the list. Rows
            // already destroyed are dropped from the list.
            for (int i = 0; i < countItemList.Count; i++)
            {
                GameObject row = countItemList[i];

                if (row != null && row.gameObject != null)
                {
                    if (grid)
                    {
                        grid.AddChild(row.transform, i);
                    }

                    row.transform.localScale = Vector3.one;
                }
                else countItemList.RemoveAt(i);
            }

            if (grid) grid.repositionNow = true;
        }

        public void ResetCount()
        {
            GameObject gameObj = null;

            // Walks backwards so that RemoveAt never shifts an index not yet visited. Rows past
            // initCountNum are destroyed; the first initCountNum are only cleared.
            for (int i = countItemList.Count - 1; i >= 0; i--)
            {
                gameObj = countItemList[i];

                if (i > initCountNum - 1)
                {
                    countItemList.RemoveAt(i);
                    if (gameObj != null) Destroy(gameObj);
                }
                else if (gameObj != null)
                {
                    CountItem countItem = gameObj.GetComponent<CountItem>();
                    if (countItem != null) { countItem.ResetItem(); }
                }
            }

            gameObj = null;
            // The next room's total starts from nothing, as its rows do.
            if (totalLabel != null) totalLabel.text = string.Empty;

            if (grid) grid.repositionNow = true;
        }
    }

}
