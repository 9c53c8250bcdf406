/*
 * Holds the serializable data for placed products and the lists that group products with their
 * series. ProduceItemData carries a product's identity, transform, scene objects and a per-part
 * material map in textList, which updateMaterial writes and getMaterialName reads. Clone copies an
 * item with a fresh idCode and its own map. SeriousAndProduceItemList keeps two lists that callers
 * fill through its add methods or change directly through its properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CS.Data.Left
{
    [Serializable]
    public class ProduceItemData : Syvenex_LoopItemData
    {
        public bool surePosition;
        public string idCode;
        public string productID;
        public string productName;
        public string seriousID;
        public string model;
        public string icon;
        public string tag;
        public bool isImage;
        public float price = 10;
        public Vector3 meshSize;
        public Vector3 position = Vector3.zero;
        public Vector3 rotate = Vector3.zero;
        public Vector3 scale = Vector3.one;
        public GameObject go;
        public GameObject belongWall;
        public bool depth;
        public string produceType = string.Empty;
        public bool isDesk;
        public bool isChildRotate;
        public ModelType modelType;
        /// <summary>
        /// Maps a model name to the material name assigned to it, with one entry per key.
        /// </summary>
        public Dictionary<string, string> textList = new Dictionary<string, string>();
        public string parentName = string.Empty;

        public int TexCount;
        /// <summary>
        /// 是否是镜子
        /// </summary>
        public bool isMirror;
        public bool isEdit;


        public void updateMaterial(string modelName, string materialName)
        {
            // Inserts or overwrites, so repeated calls with the same modelName keep only the last
            // material.
            if (textList.ContainsKey(modelName))
            {
                textList[modelName] = materialName;
            }
            else
            {
                textList.Add(modelName, materialName);
            }
        }
        public string getMaterialName(string modelName)
        {
            // An unknown modelName yields an empty string rather than an exception.
            string name = string.Empty;
            if (textList.ContainsKey(modelName))
            {
                name = textList[modelName];
            }
            return name;
        }
        public void updateIdCode()
        {
            // idCode becomes the milliseconds since 1970-01-01 in local time, written as a decimal
            // string. Two calls within the same millisecond produce the same code.
            DateTime epochStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime now = DateTime.Now;
            idCode = ((long)((now - epochStart).TotalMilliseconds)).ToString();
        }

        public ProduceItemData Clone()
        {
            // MemberwiseClone is shallow, so the clone shares go, belongWall and the same
            // dictionary instance. The dictionary is replaced below so that material edits on the
            // copy leave the original unchanged, while the Vector3 fields are structs and are
            // copied by value.
            ProduceItemData data = this.MemberwiseClone() as ProduceItemData;
            data.updateIdCode();
            data.textList = CloneDirctionary(data.textList);
            return data;
        }

        Dictionary<string, string> CloneDirctionary(Dictionary<string, string> textList)
        {
            return new Dictionary<string, string>(textList);
        }
    }

    public class SeriousAndProduceItemList
    {
        List<SeriousItemData> seriousItemList = new List<SeriousItemData>();
        List<ProduceItemData> produceItemList = new List<ProduceItemData>();

        /// <summary>
        /// Returns the live list, so changes callers make to it affect this object directly.
        /// </summary>
        public List<SeriousItemData> SeriousItemList
        {
            get
            {
                return seriousItemList;
            }
        }
        public List<ProduceItemData> ProduceItemList
        {
            get
            {
                return produceItemList;
            }
        }

        /// <summary>
        /// Appends without checking for duplicates.
        /// </summary>
        public void addSeriousItem(SeriousItemData seriousItem)
        {
            SeriousItemList.Add(seriousItem);
        }
        public void addProduceItem(ProduceItemData produceItem)
        {
            ProduceItemList.Add(produceItem);
        }
    }

    public class SeriousItemData
    {
        public string seriousId;
        public string seriousName;
    }
}
