/*
 * Saves and restores a room layout as XML. Write collects the room points, room textures, placed
 * models and, when enabled, the camera from SpaceData and writes them to a file in the
 * Resources/Model folder under Application.dataPath. Read parses such a document back into
 * SpaceData after resetting it. Every helper builds or reads nodes through the shared doc field,
 * so Write assigns a fresh document before any element is created, and Read sets it before
 * parsing. On load, each texture and model is looked up by product ID in the product catalogue and
 * stored as a clone, so entries the catalogue does not know are dropped.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using UnityEngine.UI;
using DevelopEngine;

/// <summary>
/// 数据xml读取与写入
/// </summary>
public class ModelDataReadAndWrite
{
    private static ModelDataReadAndWrite instance;

    private System.Xml.XmlDocument doc;

    private string modelURI = "Example/";
    /// <summary>
    /// 模型存放路径
    /// </summary>
    public string ModelURI { get { return modelURI; } }

    /// <summary>
    /// Write appends ".xml" to any path that doesn't match this pattern.
    /// </summary>
    private string RegexStr = @".xml$";  //默认方案是存在xml中的
    public string fileName = string.Empty;   //文件名   外部调用。

    /// <summary>
    /// 单例
    /// </summary>
    public static ModelDataReadAndWrite Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ModelDataReadAndWrite();
            }
            return instance;
        }
    }

    /// <summary>
    /// 获取方案存储地址
    /// </summary>
    /// <returns></returns>
    public string GetScenarioXML()
    {
        string floderPath = Application.dataPath;

        // The path ends with a slash so that a file name can be appended directly.
        floderPath = Application.dataPath + "/Resources/Model/";
        return floderPath;
    }


    /// <summary>
    /// 写入数据
    /// </summary>
    /// <param name="modelName">文件名</param>
    /// <param name="keepExisting">覆盖是否重名文件</param>
    public int Write(string modelName, bool keepExisting = true)
    {
        // Return codes: 0 means saved, 1 means the save failed, and 2 means a file with that name
        // exists and keepExisting left it untouched.
        int r = 1;
        // For example, "plan" becomes ".../Resources/Model/plan.xml" after the pattern check
        // below.
        string modelUri = GetScenarioXML() + modelName;
        if (!System.Text.RegularExpressions.Regex.IsMatch(modelUri, RegexStr))
        {
            modelUri += ".xml";
        }
        if (!Directory.Exists(GetScenarioXML()))    //判断文件夹是否创建
        {
            Directory.CreateDirectory(GetScenarioXML());
        }
        // With keepExisting false, execution falls through and the existing file is replaced.
        if (File.Exists(modelUri))  //覆盖数据（新文件写好后，再删除旧文件）
        {
            //存在文件
            if (keepExisting)
            {
                r = 2;
                return r;
            }
        }
        // Every helper below calls doc.CreateElement, so the new document must be in place before
        // any of them runs.
        doc = new System.Xml.XmlDocument();
        XmlElement root = doc.CreateElement("root");
        //记录方案
        root.AppendChild(RootPointList(CS.Data.SpaceData.SpaceData.Instance.Point3));
        root.AppendChild(RoomTexture(CS.Data.SpaceData.SpaceData.Instance.roomTexture));
        root.AppendChild(ModelInRoom(CS.Data.SpaceData.SpaceData.Instance.modelInRoom));
        // The Camera section is optional. Read skips it when it is absent.
        if (CS.Data.SpaceData.SpaceData.Instance.SetCameraBol)
        {
            root.AppendChild(CameraInfor(CS.Data.SpaceData.SpaceData.Instance.CameraPosition, CS.Data.SpaceData.SpaceData.Instance.CameraRotation));
        }
        doc.AppendChild(root);
        // The document is saved beside the old file, which is replaced only once the save succeeds.
        // StartTime and clearing saveState run only after that. If Save throws, both are skipped,
        // the old file stays and 1 is returned.
        try
        {
            doc.Save(modelUri + ".tmp");
            //删除文件
            File.Delete(modelUri);
            File.Move(modelUri + ".tmp", modelUri);
            r = 0;
            MonoSingleton<CS.CreateSpace.Space.SceneManager>.Instance.StartTime();   //方案保存成功后，历史方案才打开时间戳
            CS.Data.Left.SelectModeDataDictionary.Instance.saveState = false;  //方案保存完毕
        }
        catch
        {
            r = 1;
        }
        return r;
    }

    /// <summary>
    /// 记录摄像机转态
    /// </summary>
    /// <param name="cameraPosition"></param>
    /// <param name="cameraRotation"></param>
    /// <returns></returns>
    private XmlElement CameraInfor(Vector3 cameraPosition, Vector3 cameraRotation)
    {
        XmlElement camera = doc.CreateElement("Camera");
        camera.AppendChild(XmlElementVector3(cameraPosition, "position"));
        camera.AppendChild(XmlElementVector3(cameraRotation, "rotation"));
        return camera;
    }

    /// <summary>
    /// 记录房间顶点
    /// </summary>
    /// <param name="pointList"></param>
    /// <returns></returns>
    private XmlElement RootPointList(List<Vector3> pointList)
    {
        XmlElement Room = doc.CreateElement("positions");
        // Points are written in list order, and GetSpacePoint rebuilds the list in the same order.
        for (int i = 0; i < pointList.Count; i++)
        {
            XmlElement temp = XmlElementVector3(pointList[i], "point");
            Room.AppendChild(temp);
        }
        return Room;
    }

    /// <summary>
    /// Vector3转换xml节点
    /// </summary>
    /// <param name="target"></param>
    /// <param name="elementName"></param>
    /// <returns></returns>
    private XmlElement XmlElementVector3(Vector3 target, string elementName = "point")
    {
        XmlElement temp = doc.CreateElement(elementName);
        // Each component is written with float.ToString and read back with float.Parse.
        temp.SetAttribute("x", target.x.ToString());
        temp.SetAttribute("y", target.y.ToString());
        temp.SetAttribute("z", target.z.ToString());
        return temp;
    }

    /// <summary>
    /// 记录房间贴图
    /// </summary>
    /// <param name="roomTexture"></param>
    /// <returns></returns>
    private XmlElement RoomTexture(Dictionary<string, CS.Data.Left.ProduceItemData> roomTexture)
    {
        XmlElement room = doc.CreateElement("textures");
        // The dictionary key becomes the "parent" attribute. GetTextures uses that key again when
        // it rebuilds the dictionary.
        foreach (var item in roomTexture.Keys)
        {
            XmlElement xml = doc.CreateElement("texture");
            xml.SetAttribute("parent", item);
            xml.SetAttribute("textureName", roomTexture[item].model);
            xml.SetAttribute("productID", roomTexture[item].productID);
            room.AppendChild(xml);
        }
        return room;
    }

    /// <summary>
    /// 记录房间中的model
    /// </summary>
    /// <param name="modelInRoom"></param>
    /// <returns></returns>
    private XmlElement ModelInRoom(Dictionary<string, CS.Data.Left.ProduceItemData> modelInRoom)
    {
        XmlElement mir = doc.CreateElement("ModelInRoom");
        foreach (var item in modelInRoom.Keys)
        {
            CS.Data.Left.ProduceItemData tempData = modelInRoom[item];
            ProduceTypeEnum produceTypeTemp = (ProduceTypeEnum)Enum.Parse(typeof(ProduceTypeEnum), tempData.produceType);
            XmlElement tempXML = doc.CreateElement("model");
            tempXML.SetAttribute("idCode", tempData.idCode);
            tempXML.SetAttribute("productID", tempData.productID);
            tempXML.SetAttribute("produceType", tempData.produceType);
            tempXML.AppendChild(CreateXmlElement("parentName", tempData.parentName));
            tempXML.AppendChild(CreateXmlElement("tag", tempData.tag));

            // A model with no GameObject is saved at the origin with no rotation and unit scale.
            Vector3 t_pos       = Vector3.zero;
            Vector3 t_rot       = Vector3.zero;
            Vector3 t_scale     = Vector3.one;
            if (tempData.go != null)
            {
                t_pos = tempData.go.transform.position;
                t_rot = tempData.go.transform.eulerAngles;
                t_scale = tempData.go.transform.localScale;
            }
            tempXML.AppendChild(XmlElementVector3(t_pos, "point"));
            tempXML.AppendChild(XmlElementVector3(t_rot, "rotation"));
            tempXML.AppendChild(XmlElementVector3(t_scale, "modelSize"));

            XmlElement textInModel = doc.CreateElement("textures");
            // Each textList entry becomes one texture element that holds its key as parentName and
            // its value as textureName.
            foreach (var textItem in tempData.textList)
            {
                textInModel.AppendChild(CreateXmlElementAndSetAttributes("texture", textItem.Key, textItem.Value));
            }
            tempXML.AppendChild(textInModel);
            mir.AppendChild(tempXML);
        }
        return mir;
    }

    /// <summary>
    /// 塞入Xml
    /// </summary>
    /// <param name="elementName"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private XmlElement CreateXmlElement(string elementName, string value)
    {
        XmlElement temp = doc.CreateElement(elementName);
        temp.InnerText = value;
        return temp;
    }

    private XmlElement CreateXmlElementAndSetAttributes(string elementName, string parentName, string textureName)
    {
        XmlElement temp = doc.CreateElement(elementName);
        temp.SetAttribute("parentName", parentName);
        temp.SetAttribute("textureName", textureName);
        return temp;
    }

    /// <summary>
    /// 读取xml
    /// </summary>
    /// <param name="modelName">模型文件名</param>
    /// <returns></returns>
    public bool Read(string modelName, bool isScenario = true)
    {
        // Scenario files come from SelectModel.getXML. The other branch loads "<name>.xml" from
        // the Model folder.
        if (isScenario)
        {
            doc = MonoSingleton<SelectModel>.Instance.getXML(ProduceTypeEnum.model.ToString(), modelName);
            if (doc == null)
            {
                return false;
            }
        }
        else
        {
            try
            {
                string modelUri = GetScenarioXML() + modelName + ".xml";
                doc = new System.Xml.XmlDocument();
                doc.Load(modelUri);
            }
            catch (Exception)
            {
                // A missing or malformed file leaves doc null, so Read returns false.
                doc = null;
            }
            if (doc == null)
            {
                return false;
            }
        }
        // The reset happens only after a document has loaded, so a failed load leaves the current
        // SpaceData unchanged.
        CS.Data.SpaceData.SpaceData.Instance.Reset();
        // The layout is expected under a "root" element holding "positions", "Camera", "textures"
        // and "ModelInRoom", which is the structure Write produces.
        XmlNode xn = doc.SelectSingleNode("root");
        GetSpacePoint(xn.SelectSingleNode("positions"));
        // Only the camera section has a null check, because Write leaves it out when camera saving
        // is off.
        GetCameraInfor(xn.SelectSingleNode("Camera"));
        GetTextures(xn.SelectSingleNode("textures"));
        GetModelInRoom(xn.SelectSingleNode("ModelInRoom"));
        return true;
    }

    /// <summary>
    /// 获取房间顶点
    /// </summary>
    /// <param name="xmlNode"></param>
    private void GetSpacePoint(XmlNode xmlNode)
    {
        List<Vector3> temp = new List<Vector3>();
        // Each child element counts as a point whatever its name. A missing coordinate attribute
        // stays 0.
        foreach (XmlElement node in xmlNode)
        {
            Vector3 vector3;
            vector3 = new Vector3();
            if (node.HasAttribute("x"))
            {
                vector3.x = float.Parse(node.GetAttribute("x"));
            }
            if (node.HasAttribute("y"))
            {
                vector3.y = float.Parse(node.GetAttribute("y"));
            }
            if (node.HasAttribute("z"))
            {
                vector3.z = float.Parse(node.GetAttribute("z"));
            }
            temp.Add(vector3);
        }
        CS.Data.SpaceData.SpaceData.Instance.Point3 = temp;
    }

    /// <summary>
    /// 读取摄像机状态
    /// </summary>
    /// <param name="xmlNode"></param>
    private void GetCameraInfor(XmlNode xmlNode)
    {
        // No Camera node means the saved layout carries no camera, so SpaceData's camera is not
        // set.
        if (xmlNode == null)
        {
            return;
        }
        XmlElement position = (XmlElement)xmlNode.SelectSingleNode("position");
        XmlElement rotation = (XmlElement)xmlNode.SelectSingleNode("rotation");
        Vector3 cameraPosition = this.getVector3(position);
        Vector3 cameraRotate = this.getVector3(rotation);
        CS.Data.SpaceData.SpaceData.Instance.SetCameraInfor(cameraPosition, cameraRotate);
    }

    /// <summary>
    /// 获取房间贴图
    /// </summary>
    /// <param name="xmlNode"></param>
    private void GetTextures(XmlNode xmlNode)
    {
        Dictionary<string, CS.Data.Left.ProduceItemData> roomTextureTemp = new Dictionary<string, CS.Data.Left.ProduceItemData>();
        foreach (XmlElement node in xmlNode)
        {
            if (node.HasAttribute("parent") && node.HasAttribute("textureName"))
            {
                string parent = node.GetAttribute("parent");
                string name = node.GetAttribute("textureName");
                string productID = node.GetAttribute("productID");
                // GetAttribute returns an empty string for a missing attribute. In that case the
                // texture name is used as the product ID.
                if (productID == string.Empty)
                {
                    productID = name;
                }
                // Room textures are always looked up as environment products.
                CS.Data.Left.ProduceItemData temp = CS.Data.Left.LoadProduceAndSeriousData.Instance().GetDataByTypeAndModelID(ProduceTypeEnum.environment, productID);

                if (temp != null)
                {
                    // A later texture with the same parent overwrites an earlier one. A texture
                    // the catalogue can't find is skipped.
                    roomTextureTemp[parent] = temp.Clone();
                }
            }
        }
        // The rebuilt dictionary replaces the previous one as a whole.
        CS.Data.SpaceData.SpaceData.Instance.roomTexture = roomTextureTemp;
    }

    /// <summary>
    /// 获取房间中的model
    /// </summary>
    /// <param name="xmlNode"></param>
    private void GetModelInRoom(XmlNode xmlNode)
    {
        Dictionary<string, CS.Data.Left.ProduceItemData> modelInRoom = new Dictionary<string, CS.Data.Left.ProduceItemData>();
        foreach (XmlElement node in xmlNode)
        {
            // Model nodes that lack productID or produceType are ignored.
            if (node.HasAttribute("productID") && node.HasAttribute("produceType"))
            {
                string modelName = node.GetAttribute("productID");
                string produceType = node.GetAttribute("produceType");
                // Enum.Parse throws when produceType isn't a ProduceTypeEnum name.
                ProduceTypeEnum produceTypeTemp = (ProduceTypeEnum)Enum.Parse(typeof(ProduceTypeEnum), produceType);
                CS.Data.Left.ProduceItemData modelTemp = CS.Data.Left.LoadProduceAndSeriousData.Instance().GetDataByTypeAndModelID(produceTypeTemp, modelName);

                if (modelTemp != null)
                {
                    // The catalogue entry is cloned, and the saved fields are then written onto
                    // the copy.
                    CS.Data.Left.ProduceItemData temp = modelTemp.Clone();
                    temp.surePosition = true;   //模式标记为加载模式
                    temp.productID = modelName;
                    temp.produceType = produceType;
                    temp.idCode = node.GetAttribute("idCode");


                    // node["..."] returns the first child element with that name.
                    temp.parentName = node["parentName"].InnerText;
                    temp.position = getVector3(node["point"]);
                    temp.rotate = getVector3(node["rotation"]);
                    temp.scale = getVector3(node["modelSize"]);

                    // getVector3 yields zero for a missing modelSize or a missing attribute.
                    // Mapping 0 to 1 per axis turns such a model's scale into (1,1,1) instead of
                    // collapsing it.
                    if (temp.scale.x == 0)
                    {
                        temp.scale.x = 1;
                    }
                    if (temp.scale.y == 0)
                    {
                        temp.scale.y = 1;
                    }
                    if (temp.scale.z == 0)
                    {
                        temp.scale.z = 1;
                    }

                    XmlNode textures = node.SelectSingleNode("textures");
                    foreach (XmlElement tnode in textures)
                    {
                        if (tnode.HasAttribute("parentName") && tnode.HasAttribute("textureName"))
                        {
                            temp.textList.Add(tnode.GetAttribute("parentName"), tnode.GetAttribute("textureName"));
                        }

                    }
                    // When two models share an idCode, the first one read is kept.
                    if (!modelInRoom.ContainsKey(temp.idCode))
                    {
                        modelInRoom.Add(temp.idCode, temp);
                    }
                }

            }



        }
        CS.Data.SpaceData.SpaceData.Instance.modelInRoom = modelInRoom;
    }

    /// <summary>
    /// 解析锚点的坐标对象
    /// </summary>
    /// <param name="xmlElement"></param>
    /// <returns></returns>
    private Vector3 getVector3(XmlElement xmlElement)
    {
        Vector3 vector3;
        vector3 = new Vector3();
        // A null element yields (0,0,0).
        if (xmlElement != null)
        {
            if (xmlElement.HasAttribute("x"))
            {
                vector3.x = float.Parse(xmlElement.GetAttribute("x"));
            }
            if (xmlElement.HasAttribute("y"))
            {
                vector3.y = float.Parse(xmlElement.GetAttribute("y"));
            }
            if (xmlElement.HasAttribute("z"))
            {
                vector3.z = float.Parse(xmlElement.GetAttribute("z"));
            }
        }
        return vector3;
    }

    public bool DeleteData(string modelName)
    {
        // No ".xml" is added here, unlike in Write and Read, so modelName must include the file
        // extension.
        string modelUri = GetScenarioXML() + modelName;
        bool deleted = false;
        // Returns false when the file does not exist or the delete throws.
        if (File.Exists(modelUri))
        {
            try
            {
                File.Delete(modelUri);
                deleted = true;
            }
            catch (System.Exception)
            {
                deleted = false;
            }
        }
        return deleted;
    }
}
