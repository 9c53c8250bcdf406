using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LitJson;
using System.IO;
using DevelopEngine;

public class VersionInfo : MonoSingleton<VersionInfo> {

    string updateUrl = ConfigData.instance.GetString("url", "update");
    string xmlURL = ConfigData.instance.GetString("url", "xml");
    string versionList;
    string pathList;
    int overTime = 5;
    string verTxt = "ver.txt";
    string pathTxt = "path.txt";
    string uid;

    public int isIOS = 2;//2 表示都是android
    public List<string> abPath;
    public List<int> abVersion;
    DirectoryInfo mydir;
    public XmlDocument xml;

    JsonData path;
    JsonData ver;
    JsonData jsonData;
    JsonData version;

    public bool isUpdate;
    [HideInInspector]
    public GameObject updateTipPref;
    public string id;

    void Awake() {
        isIOS = 1;
    }

    public void SendInfo() {
        mydir = new DirectoryInfo(GetScenarioXML() + "produce.xml");
        uid = UserData.uid;
        abPath = new List<string>();
        abVersion = new List<int>();
        if (uid != string.Empty && uid != null) {
            SendVersion(uid);
        } else {
            uid = string.Empty;
            SendVersion(uid);
        }
    }

    public void SendVersion(string uid) {
        if (NoNetwork()) {
            if (!PlayerPrefs.HasKey(pathTxt) || !PlayerPrefs.HasKey(verTxt)) {
                MessageTool.Prompted("资源未下载完成,请重新登录下载");
                return;
            }
            MessageTool.LastingRemind("未联网,加载本地资源");
            GetLocalData();
        } else {
            WWWForm versionInfo = new WWWForm();
            versionInfo.AddField("uid", uid);
            versionInfo.AddField("w_client", isIOS);
            versionInfo.AddField("name", "window-environment-product-decoration-model-book-texture");
            if (PlayerPrefs.HasKey(verTxt)) {
                versionInfo.AddField("ver", PlayerPrefs.GetString(verTxt));
            } else {
                versionInfo.AddField("ver", string.Empty);
            }
            StartCoroutine(Communication(versionInfo, updateUrl));
        }
    }

    IEnumerator Communication(WWWForm wf, string url) {
        WWW www = new WWW(url, wf);
        StartCoroutine("Timeout");
        yield return www;
        if (www.error != null)
        {
        }
        else if (www.isDone)
        {
            StopCoroutine("Timeout");
            string versionConfigMessage = System.Text.Encoding.UTF8.GetString(www.bytes);
            try
            {
                jsonData = JsonMapper.ToObject(versionConfigMessage);
                string msg = jsonData["msg"].ToString();
                id = jsonData["id"].ToString();
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
                MessageTool.LastingRemind("获取服务器资源列表错误,切换至加载本地资源");
                MessageTool.End(1f);
                GetLocalData();
            }

            if (id == "3")
            {
                GetLocalData();
            }
            else if (id == "1" || id == "2")
            {
                MessageTool.End(1f);
                yield return new WaitForSeconds(1f);
                if (updateTipPref == null)
                {
                    updateTipPref = Instantiate(Resources.Load<GameObject>("Jy/UpdateTip"));
                }
            }
            else if (id == "0")
            {
                MessageTool.LastingRemind("服务器暂时没有该工厂的模型信息");
                yield return new WaitForSeconds(2);
                MessageTool.LastingRemind("尝试加载本地资源");
                GetLocalData();
            }
        }
    }

    public IEnumerator GetXML() {
        WWWForm versionInfo = new WWWForm();
        versionInfo.AddField("w_client", isIOS);
        versionInfo.AddField("uid", uid);
        WWW www = new WWW(xmlURL, versionInfo);
        StartCoroutine("XMLTimeout");
        yield return www;
        if (www.error != null)
        {
        } else if (www.isDone)
        {
            StopCoroutine("XMLTimeout");
            StartCoroutine(Download(www, GetScenarioXML() + "produce.xml"));
        }
    }

    /// 保存下载的资源包信息
    public void SaveData() {
        version = jsonData["data"];
        if (version["path"] != null)
        {
            path = version["path"];
            if (path.Count < 7)
            {
                MessageTool.Prompted("服务器缺少资源包,切换本地资源");
                GetLocalData();
                return;
            }
        } else {
            MessageTool.Prompted("服务器缺少数据");
            GetLocalData();
            return;
        }
        if (version["ver"] != null)
        {
            ver = version["ver"];
            if (ver.Count < 7)
            {

                MessageTool.Prompted("服务器缺少资源包,切换本地资源");
                GetLocalData();
                return;
            }
        } else {
            MessageTool.Prompted("服务器缺少数据");
            GetLocalData();
            return;
        }

        pathList = string.Empty;
        for (int i = 0; i < path.Count; i++) {
            abPath.Add(path[i].ToString());
            if (path[i].ToString() == string.Empty) {
                MessageTool.Prompted("服务器缺少资源包,尝试切换本地资源");
                GetLocalData();
                return;
            }
            if (i < path.Count - 1) {
                pathList = pathList + path[i] + "-";
            }
            if (i == path.Count - 1) {
                pathList = pathList + path[i];
            }
        }
        PlayerPrefs.SetString(pathTxt, pathList);
        versionList = string.Empty;
        for (int j = 0; j < ver.Count; j++) {
            string itemVersion = ver[j].ToString().Replace("V", string.Empty).Replace(".", string.Empty);
            int version = int.Parse(itemVersion) - int.Parse(itemVersion.Substring(0, 1)) * 100;
            abVersion.Add(version);

            if (j < ver.Count - 1) {
                versionList = versionList + ver[j] + "-";
            }
            if (j == ver.Count - 1) {
                versionList = versionList + ver[j];
            }
        }
        PlayerPrefs.SetString(verTxt, versionList);
        StartCoroutine(GetXML());
    }

    ///获取本地资源包信息
    public void GetLocalData() {
        string[] localVer = PlayerPrefs.GetString(verTxt).Split('-');
        string[] localPath = PlayerPrefs.GetString(pathTxt).Split('-');
        if (PlayerPrefs.GetString(verTxt) == string.Empty || PlayerPrefs.GetString(pathTxt) == string.Empty) {
            MessageTool.LastingRemind("本地数据为空,请重新登录后下载");
            return;
        }
        if (localVer.Length < 7 || localPath.Length < 7) {
            MessageTool.LastingRemind("服务器数据缺少,联系我们");
            return;
        }
        abVersion.Clear();
        abPath.Clear();
        for (int i = 0; i < localVer.Length; i++) {
            string itemVersion = localVer[i].ToString().Replace("V", string.Empty).Replace(".", string.Empty);
            int version = int.Parse(itemVersion) - int.Parse(itemVersion.Substring(0, 1)) * 100;
            abVersion.Add(version);
        }
        for (int j = 0; j < localPath.Length; j++) {
            abPath.Add(localPath[j]);
        }
        StartCoroutine(GetXML());
    }

    IEnumerator ReCommunication(string url) {
        WWWForm versionInfo = new WWWForm();
        versionInfo.AddField("uid", uid);
        versionInfo.AddField("message", "缺少包");
        WWW www = new WWW(url, versionInfo);
        yield return www;
        if (www.error != null)
        {
            MessageTool.Prompted(www.error);
        }
    }

    /// 下载xml
    IEnumerator Download(WWW www, string xmlPath) {
        xml = new XmlDocument();
        try
        {
            xml.LoadXml(www.text);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            Debug.Log("服务器xml数据有错");
            xml.Load(Application.persistentDataPath + "/produce.xml");
        }
        if (xml != null)
        {
            xml.Save(xmlPath);
        } else {
            Debug.Log("xml数据为空");
        }
        yield return null;
        //写入产品库文件
        yield return StartCoroutine(SelectModel.Instance.LoadAll());
    }

    public string GetScenarioXML() {
        string filepath;
#if UNITY_EDITOR || UNITY_STANDALONE
        filepath = Application.persistentDataPath + "/";
#elif UNITY_ANDROID
        filepath = PlayerPrefs.GetString("scenarioPath");
#elif UNITY_IPHONE
         filepath = PlayerPrefs.GetString("scenarioPath");
#endif
        return filepath;
    }

    public static void WriteNewFile(string FileName, string Message) {
        if (File.Exists(FileName)) {
            File.Delete(FileName);
        }
        using (FileStream fs = File.Create(FileName)) {
            byte[] info = new System.Text.UTF8Encoding(true).GetBytes(Message);
            fs.Write(info, 0, info.Length);
            fs.Flush();
            fs.Close();
        }
    }

    public static string ReadFile(string FileName) {
        string result;
        using (FileStream fs = new FileStream(FileName, FileMode.Open)) {
            int fileLength = (int)fs.Length;
            byte[] info = new byte[fileLength];
            int length = fs.Read(info, 0, info.Length);
            result = System.Text.Encoding.UTF8.GetString(info);
            return result;
        }
    }

    IEnumerator Timeout() {
        int secondsLeft = 3;
        while (secondsLeft > 0) {
            secondsLeft--;
            yield return new WaitForSeconds(1);
        }
        StopAllCoroutines();
        StartCoroutine(LocalDataLoda());
    }

    IEnumerator XMLTimeout() {
        int secondsLeft = overTime;
        while (secondsLeft > 0) {
            secondsLeft--;
            yield return new WaitForSeconds(1);
        }
        StopAllCoroutines();
        yield return StartCoroutine(SelectModel.Instance.LoadAll());
    }

    IEnumerator LocalDataLoda() {
        MessageTool.LastingRemind("访问服务器超时,如需更新请联系我们");
        yield return new WaitForSeconds(2);
        MessageTool.LastingRemind("切换至加载本地数据");
        GetLocalData();
    }

    public class MessageJson {
        public string uid;
        public string name;
        public string ver;
    }

    public static bool NoNetwork(UILabel label = null) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {//判断网络是否正常
            if (label != null) {
                MessageTool.Prompted("当前网络不可用");
            }
            return true;
        }
        return false;
    }
}
