/*
 * Sets the version attribute on the model element whose name matches assetName, and writes the
 * result back to the project's Resources/data/produce.xml.
 */
using UnityEngine;
using System.Xml;

public class VersionManger {
    static string abName;
    static int version;
    
    public static void UpdateVersion(string assetName,int version) {//unity编辑更新xml工具方法
        TextAsset xmlText = (TextAsset)Resources.Load("data/produce");//在Resources下直接用字符串
        if (xmlText == null) {
            return;
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlText.text);
        if (xmlDoc != null) {
            XmlNodeList xnl = xmlDoc.SelectSingleNode("data").ChildNodes;
            foreach (XmlElement xn in xnl) {
                if (xn.Name == "model") {
                    abName = xn.GetAttribute("name");
                    if (abName == assetName) {
                    xn.SetAttribute("version",version.ToString());
                    }
                    // The file is saved once for every model element visited, whether it matched
                    // or not.
                    xmlDoc.Save(Application.dataPath + "/Resources/data/produce.xml");
                    Debug.Log(assetName + "-------" + version.ToString());
                }
                if (xn.Name == "doorsWindows") {
                    // Iteration stops at the first doorsWindows child, so model elements after it
                    // are never checked.
                    return;
                }
            }
        }
    }
}
