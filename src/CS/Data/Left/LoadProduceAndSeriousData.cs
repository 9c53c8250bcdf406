/*
 * Loads the catalogue from produce.xml into four section lists, one each for doors and windows,
 * environment, products and decoration, and looks up single product records by type and productID.
 * A single shared instance holds the result. loadData must run before lookups, because until it
 * succeeds all four sections are null and GetDataByTypeAndModelID returns null. Each call to
 * loadData replaces the previous result. If any part of the file fails to parse, the whole load is
 * dropped rather than kept in part.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace CS.Data.Left
{
    /// <summary>
    /// The catalogue, read from persistentDataPath/produce.xml (where VersionInfo saves it and
    /// SaveXML merges it). Form:
    ///   data
    ///     doorsWindows | environment | products | decoration   (attribute version)
    ///       serious  seriousId seriousName
    ///       produce  productID productName seriousID model icon tag price modelType
    ///                [isImage depth isMirror]   (true / false, default false)
    /// Other elements are ignored. produceType comes from the section: window, environment,
    /// product, decoration.
    /// </summary>
    public class LoadProduceAndSeriousData
    {
        /// <summary>
        /// Created the first time Instance() is called and kept for the life of the program, so
        /// every caller shares the same loaded sections.
        /// </summary>
        static LoadProduceAndSeriousData instance;

        public static LoadProduceAndSeriousData Instance()
        {
            if (instance == null)
            {
                instance = new LoadProduceAndSeriousData();
            }
            return instance;
        }

        /// <summary>
        /// Set to true only after all four sections have been read with no exception.
        /// </summary>
        public bool LoadDataBol { get; private set; }
        public SeriousAndProduceItemList doorsWindows { get; private set; }
        public SeriousAndProduceItemList environment { get; private set; }
        public SeriousAndProduceItemList products { get; private set; }
        public SeriousAndProduceItemList decoration { get; private set; }

        /// <summary>
        /// Reads the whole file again; a missing or broken file leaves LoadDataBol false and the
        /// sections null.
        /// </summary>
        public void loadData()
        {
            // The old result is cleared first, so a failed reload leaves everything null instead
            // of keeping the previous file's data.
            LoadDataBol = false;
            doorsWindows = null;
            environment = null;
            products = null;
            decoration = null;

            // Sections are read into this array and published only at the end, so a failure
            // partway through publishes none of them. For example, a bad price in decoration also
            // discards the products section that was already read.
            SeriousAndProduceItemList[] sections = new SeriousAndProduceItemList[4];
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Application.persistentDataPath + "/produce.xml");
                XmlNode root = doc.SelectSingleNode("data");
                if (root == null)
                {
                    throw new XmlException("no data element");
                }
                sections[0] = ReadSection(root, "doorsWindows", ProduceTypeEnum.window);
                sections[1] = ReadSection(root, "environment", ProduceTypeEnum.environment);
                sections[2] = ReadSection(root, "products", ProduceTypeEnum.product);
                sections[3] = ReadSection(root, "decoration", ProduceTypeEnum.decoration);
            }
            catch (Exception e)
            {
                // Any exception ends up here: a missing file, bad XML, a missing data root, or a
                // bad number or enum. It is logged, and the method returns with LoadDataBol false.
                Debug.LogError("produce.xml: " + e.Message);
                return;
            }
            doorsWindows = sections[0];
            environment = sections[1];
            products = sections[2];
            decoration = sections[3];
            LoadDataBol = true;
        }

        /// <summary>
        /// The catalogue record itself (callers clone it), or null.
        /// </summary>
        public ProduceItemData GetDataByTypeAndModelID(ProduceTypeEnum type, string productID)
        {
            SeriousAndProduceItemList list = null;
            // A type outside the four cases leaves list null, so the method returns null, just as
            // it does before loading.
            switch (type)
            {
                case ProduceTypeEnum.window:
                    list = doorsWindows;
                    break;
                case ProduceTypeEnum.environment:
                    list = environment;
                    break;
                case ProduceTypeEnum.product:
                    list = products;
                    break;
                case ProduceTypeEnum.decoration:
                    list = decoration;
                    break;
            }
            if (list == null)
            {
                return null;
            }
            // This is a linear scan. If a productID appears twice, the first record in file order
            // wins.
            foreach (ProduceItemData item in list.ProduceItemList)
            {
                if (item.productID == productID)
                {
                    return item;
                }
            }
            return null;
        }

        SeriousAndProduceItemList ReadSection(XmlNode root, string sectionName, ProduceTypeEnum type)
        {
            SeriousAndProduceItemList list = new SeriousAndProduceItemList();
            // A missing section gives an empty list, not null, so a file with only some sections
            // still loads.
            XmlNode section = root.SelectSingleNode(sectionName);
            if (section == null)
            {
                return list;
            }
            foreach (XmlNode node in section.ChildNodes)
            {
                XmlElement xe = node as XmlElement;
                // Comments, text and whitespace nodes are skipped.
                if (xe == null)
                {
                    continue;
                }
                if (xe.Name == "serious")
                {
                    SeriousItemData serious = new SeriousItemData();
                    serious.seriousId = xe.GetAttribute("seriousId");
                    serious.seriousName = xe.GetAttribute("seriousName");
                    list.addSeriousItem(serious);
                }
                else if (xe.Name == "produce")
                {
                    list.addProduceItem(ReadProduce(xe, type));
                }
            }
            return list;
        }

        ProduceItemData ReadProduce(XmlElement xe, ProduceTypeEnum type)
        {
            ProduceItemData data = new ProduceItemData();
            // The type is stored as its enum name, for example "window" for the doorsWindows
            // section.
            data.produceType = type.ToString();
            data.productID = xe.GetAttribute("productID");
            data.productName = xe.GetAttribute("productName");
            data.seriousID = xe.GetAttribute("seriousID");
            data.model = xe.GetAttribute("model");
            data.icon = xe.GetAttribute("icon");
            data.tag = xe.GetAttribute("tag");
            // Without a price attribute, the field keeps its default value.
            if (xe.HasAttribute("price"))
            {
                // The price is parsed with the invariant culture, so "12.5" reads the same on
                // every locale. A malformed value throws and fails the whole load.
                data.price = float.Parse(xe.GetAttribute("price"), CultureInfo.InvariantCulture);
            }
            if (xe.HasAttribute("modelType"))
            {
                // The enum name is matched case-insensitively, so "box" and "Box" both work. An
                // unknown name throws and fails the whole load.
                data.modelType = (ModelType)Enum.Parse(typeof(ModelType), xe.GetAttribute("modelType"), true);
            }
            data.isImage = GetBool(xe, "isImage");
            data.depth = GetBool(xe, "depth");
            data.isMirror = GetBool(xe, "isMirror");
            return data;
        }

        bool GetBool(XmlElement xe, string name)
        {
            bool value;
            // A missing attribute reads as "", which TryParse rejects, so the result is false.
            // "True" and "true" both give true.
            return bool.TryParse(xe.GetAttribute(name), out value) && value;
        }
    }
}
