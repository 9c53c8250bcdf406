/*
 * Stores the product list passed to SetProduce and fills a loop scroll view with either all of it
 * or only the products whose seriousID matches a chosen category. Each rebuild hands Init the
 * filtered list plus OnItemInit as the per-entry callback. That callback loads the entry's texture
 * through SelectModel, sizes it pixel-perfect and passes the data to the entry's ProduceItem.
 * showProduceBySerious filters the stored list again, so before SetProduce has run it always shows
 * an empty view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PathologyCanvas.Editor;
using CS.Data.Left;
using DevelopEngine;


namespace CS.UI.Left.SeriousAndProduce.Produce
{
    public class ProduceManager : MonoSingleton<ProduceManager>
    {
        private List<ProduceItemData> produceDataList;
        public Syvenex_LoopScrollView loopSV1;
        private int wid;

        public ProduceManager() { }

        /// <summary>
        /// 设置病理信息的产品
        /// </summary>
        /// <param name="tempList"></param>
        public void SetProduce(List<ProduceItemData> tempList)
        {
            produceDataList = tempList;
            // Null or empty input is only logged, and the view is still initialised with an empty
            // list.
            if (produceDataList == null || produceDataList.Count == 0)
            {
                Debug.Log("获取到的产品ss数据是空的！！！");
            }

            List<ProduceItemData> itms = ChangeData();
            loopSV1.Init(itms, OnItemInit);
        }

        private void OnItemInit(Syvenex_LoopItemObject item, ProduceItemData loopItemData)
        {
            Texture tex = MonoSingleton<SelectModel>.Instance.LoadTexture(loopItemData.produceType, loopItemData.icon);

            if (tex != null)
            {
                UITexture t = item.widget.GetComponent<UITexture>();
                if (t != null)
                {
                    t.mainTexture = tex;
                    t.MakePixelPerfect();
                    // Only entries whose produceType contains "product" record their width,
                    // measured after MakePixelPerfect has resized the texture.
                    if (loopItemData.produceType.Contains("product"))
                    {
                        wid = item.widget.GetComponent<UITexture>().width;
                    }
                }
            }
            // The entry takes its product even without an icon, so a drag places this product.
            ProduceItem pi = item.widget.GetComponent<ProduceItem>();
            if (pi != null)
            {
                pi.SetItemData(loopItemData);
            }
        }

        /// <summary>
        /// An empty serious keeps every product, and otherwise only exact seriousID matches are
        /// kept, in their original order. For example, ids A, B, A filtered by "A" keep the first
        /// and third items.
        /// </summary>
        private List<ProduceItemData> ChangeData(string serious = "")
        {
            List<ProduceItemData> list = new List<ProduceItemData>();
            if (produceDataList == null)
            {
                return list;
            }
            for (int i = 0; i < produceDataList.Count; i++)
            {
                if (serious == string.Empty || produceDataList[i].seriousID == serious)
                {
                    list.Add(produceDataList[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// 展示大类对应的小类产品
        /// </summary>
        /// <param name="seriousID"></param>
        public void showProduceBySerious(string seriousID = "")
        {
            List<ProduceItemData> itms = ChangeData(seriousID);
            loopSV1.Init(itms, OnItemInit);
        }

        /// <summary>
        /// 获取病理信息数据个数
        /// </summary>
        /// <returns></returns>
        public int GetProduceNum()
        {
            // Returns 0 both before SetProduce and after it was given null.
            int num = 0;
            if (produceDataList != null)
            {
                num = produceDataList.Count;
            }
            return num;
        }
    }
}
