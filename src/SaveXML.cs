/*
 * Replaces one section of the saved produce.xml with the server copy held by VersionInfo when
 * their version attributes differ. UpdateVersion fills versionNew and versionOld from both
 * documents and then calls UpdateXML, which calls XmlMoveNode to swap and save the section. The
 * static xmlDoc and localXml are set only by UpdateVersion, so UpdateXML and XmlMoveNode depend on
 * it having run first.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public static class SaveXML {

    private static XmlDocument xmlDoc;
    public static XmlDocument localXml;
    public static Dictionary<string, string> versionNew;
    public static Dictionary<string, string> versionOld;

    public static void UpdateVersion(string abName) {
        versionNew = new Dictionary<string, string>();
        versionOld = new Dictionary<string, string>();
        xmlDoc = new XmlDocument();
        localXml = new XmlDocument();
        // The empty document created above is replaced by the server copy; if that is null,
        // nothing is updated.
        xmlDoc = VersionInfo.Instance.xml;
        if (xmlDoc == null) {
            return;
        }
        JudgeVersion(xmlDoc, versionNew);
        localXml.Load(Application.persistentDataPath + "/produce.xml");
        if (localXml == null) {
            return;
        }
        JudgeVersion(localXml, versionOld);
        UpdateXML(abName);
    }

    public static void UpdateXML(string key) {
        // Either lookup throws KeyNotFoundException if its document lacks the key, because
        // JudgeVersion records only doorsWindows, environment, products and decoration.
        if (versionNew[key] != versionOld[key]) {
            XmlMoveNode(Application.persistentDataPath + "/produce.xml", "data/" + key);
        }
    }

    static void JudgeVersion(XmlDocument xml, Dictionary<string, string> versions) {
        XmlNodeList xnl = xml.SelectSingleNode("data").ChildNodes;
        foreach (XmlElement xn in xnl) {
            if (xn.Name == "doorsWindows") {
                versions["doorsWindows"] = xn.GetAttribute("version");
            }
            else if (xn.Name == "environment") {
                versions["environment"] = xn.GetAttribute("version");
            }
            else if (xn.Name == "products") {
                versions["products"] = xn.GetAttribute("version");
            }
            else if (xn.Name == "decoration") {
                versions["decoration"] = xn.GetAttribute("version");
            }
        }
    }

    static public void XmlMoveNode(string xmlPath, string oldNode) {
        XmlNode nodeObj = xmlDoc.SelectSingleNode(oldNode);
        XmlNode newParentNode = localXml.SelectSingleNode("data");
        XmlNode localNode = localXml.SelectSingleNode(oldNode);
        if (localNode == null) {
            throw (new System.Exception("Node\u00A0not\u00A0found:" + oldNode));
        }
        newParentNode.RemoveChild(localNode);
        // Appending to InnerXml reparses the parent's content, so the server node becomes the last
        // child of data.
        newParentNode.InnerXml += nodeObj.OuterXml;
        localXml.Save(xmlPath);
    }

}
