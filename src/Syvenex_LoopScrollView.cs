using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologyCanvas.Editor
{
    /// <summary>
    /// List view: Init replaces its items with one copy of itemPrefab per data entry, under the
    /// grid, and calls back for each so the caller fills the item's widgets. itemPrefab's root
    /// must hold a UIWidget (ProduceManager wants a UITexture and a ProduceItem there).
    /// </summary>
    public class Syvenex_LoopScrollView : MonoBehaviour
    {
        public GameObject itemPrefab;
        public UIGrid grid;

        List<GameObject> items = new List<GameObject>();

        public void Init<T>(List<T> datas, Action<Syvenex_LoopItemObject, T> onItemInit) where T : Syvenex_LoopItemData
        {
            if (grid == null)
            {
                grid = GetComponentInChildren<UIGrid>();
            }
            // Old items leave the grid at once; Destroy only takes effect at the end of the frame.
            foreach (GameObject old in items)
            {
                if (old != null)
                {
                    if (grid != null)
                    {
                        grid.RemoveChild(old.transform);
                    }
                    Destroy(old);
                }
            }
            items.Clear();
            if (datas == null || itemPrefab == null)
            {
                return;
            }
            GameObject parent = grid != null ? grid.gameObject : gameObject;
            for (int i = 0; i < datas.Count; i++)
            {
                GameObject go = NGUITools.AddChild(parent, itemPrefab);
                go.name = "Item" + i;
                items.Add(go);
                Syvenex_LoopItemObject item = new Syvenex_LoopItemObject();
                item.widget = go.GetComponent<UIWidget>();
                item.dataIndex = i;
                if (onItemInit != null)
                {
                    onItemInit(item, datas[i]);
                }
            }
            if (grid != null)
            {
                grid.repositionNow = true;
            }
        }
    }
}
