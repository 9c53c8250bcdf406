/*
 * Keeps a lazily created, shared list of scenarios (id and name pairs) that mirrors an XML file in
 * the project's Resources model folder. The first read of ScenarioObjectList, or any add, delete
 * or update, loads that file once into a shared XmlDocument. It then builds the cached list from
 * the children of the data root. Later edits change both the document and the list, and write the
 * whole document back to the same path. A separate method reads a named scenario's text through
 * Resources.Load.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class RecordScenarioList {

	/// <summary>
	/// Created on first access of Instance, and the getter uses no locking.
	/// </summary>
	private static RecordScenarioList instance;

	private List<ScenarioObject> scenarioObjectList;

    private bool isPcBol;
    //xml数据
    private XmlDocument xml;

    private string xmlName = "MyScenarioList";

    public string modelFolder = "Model/";

    public static RecordScenarioList Instance
    {
		get
        {
			if (instance == null)
            {
				instance = new RecordScenarioList ();
			}

			return instance;
		}
	}

	public RecordScenarioList ()
    {
	}

	public List<ScenarioObject> ScenarioObjectList
    {
		get
        {
			GetScenarioList ();

			return scenarioObjectList;
		}
	}
	private void GetScenarioList()
    {
		// Because of this null check, the file is loaded only once; later calls use the cached
		// list and xml as they stand, so changes made to the file elsewhere are not seen.
		if (scenarioObjectList == null)
        {
			LoadXML ();

			scenarioObjectList = new List<ScenarioObject> ();

			if (xml != null && xml.SelectSingleNode ("data") != null)
            {
				XmlNodeList nodeList = xml.SelectSingleNode ("data").ChildNodes;
			
				// Each child of data is cast to XmlElement, and a missing attribute comes back
				// from GetAttribute as an empty string.
				foreach (XmlElement xe in nodeList)
                {
					ScenarioObject obj = new ScenarioObject ();
			
					obj.id = xe.GetAttribute ("id");
					obj.name = xe.GetAttribute ("name");

					scenarioObjectList.Add (obj);
				}
			}
		}
	}

    //获取集合XML路径
    private string GetXMLPath(bool bol = false)
    {
        string fileLast = "/Resources/" + modelFolder;
        string fileRoot = Application.dataPath;

        // With the default fields this gives dataPath + "/Resources/Model/MyScenarioList.xml"; the
        // bol argument is not read.
        fileRoot = Application.dataPath + fileLast + xmlName + ".xml";
        isPcBol = true;
        return fileRoot;
    }
    public String GetScenarioXML(String scenarioName){
        string file= "/Resources/" + modelFolder;
        string fileRoot = Application.dataPath;
        // Resources.Load takes a path relative to a Resources folder with no extension, so only
        // modelFolder + scenarioName is passed; if no asset is found, an empty string is returned.
        fileRoot = modelFolder + scenarioName;
        string text = string.Empty;
        TextAsset bindata =Resources.Load<TextAsset>(fileRoot);
        if (bindata != null)
        {
           text = bindata.text;                    
        }
        return text;
    }

    //加载集合XML
    private void LoadXML()
    {
        if (xml == null)
        {
            xml = new XmlDocument();
        }
        try
        {
            string path = GetXMLPath();
            Debug.Log("加载的xml路径-----" + path);
            xml.Load(path);
        }
        catch (Exception ex)
        {
            // When loading fails, for example because the file does not exist yet, a declaration
            // and an empty data root are added so later adds have a parent to attach to.
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "UTF-8", null));

            XmlElement rootElement = xml.CreateElement("data");

            xml.AppendChild(rootElement);
            Debug.Log("方案不存在=======" + ex.GetBaseException());
        }
    }

    /// <summary>
    /// 添加方案
    /// </summary>
    public int AddScenario(string scenarioName) {
		int isSame = 0;

		//重复数据验证  
		GetScenarioList ();
		// Names are compared exactly and case-sensitively; a match returns 1 and writes nothing,
		// while a successful add returns 0.
		for (int i =0;i<scenarioObjectList.Count;i++) {
            if (scenarioObjectList[i].name == scenarioName)
            {
				//重复了
                Debug.Log("重复了，无法增加!!!");
				isSame = 1;
				return isSame;
            }
		}

        DateTime epochStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        DateTime now = DateTime.Now;
        ScenarioObject obj = new ScenarioObject ();
		// The id is the number of milliseconds from 1970-01-01 local time to now, so a moment 1000
		// ms after that start gives "1000".
		obj.id = ((long)(now - epochStart).TotalMilliseconds).ToString();
		obj.name = scenarioName;

        XmlElement elemNode = xml.CreateElement("scenario");
        elemNode.SetAttribute("id", obj.id);
        elemNode.SetAttribute("name", obj.name);

        XmlNode parentNode = xml.SelectSingleNode("data");
        if (parentNode == null)
        {
            parentNode = xml.CreateElement("data");
            xml.AppendChild(parentNode);
        }
        parentNode.AppendChild(elemNode);
        xml.Save(GetXMLPath(true));

		scenarioObjectList.Add (obj);
		return isSame;
	}

    /// <summary>
    /// 删除方案
    /// </summary>
    public void DeleteScenario(ScenarioObject  scenarioObject)
    {
        GetScenarioList();

        // The id is placed directly inside single quotes in the XPath expression.
        XmlNode deleteXE = xml.SelectSingleNode("/data/scenario[@id='" + scenarioObject.id + "']");
        if (deleteXE != null)
        {
            xml.SelectSingleNode("data").RemoveChild(deleteXE);
            xml.Save(GetXMLPath(true));
        } 

        // The XML node is removed by id, but removal from the cached list depends on how
        // ScenarioObject compares for equality.
        scenarioObjectList.Remove(scenarioObject);
    }

    /// <summary>
    /// 修改方案名称
    /// </summary>
    public void UpdateScenario(ScenarioObject scenarioObject)
    {
        GetScenarioList();

         XmlNode findXE = xml.SelectSingleNode("data");
        // Only the first element with a matching id is renamed and saved; if nothing matches,
        // nothing is saved.
        foreach (XmlNode st in findXE) {
            XmlElement element=(XmlElement)st;
            if (element.GetAttribute("id") == scenarioObject.id)
            {
                element.SetAttribute("name", scenarioObject.name);
                xml.Save(GetXMLPath(true));

                break;
            }
        }
    }

}
