using UnityEngine;
using CS.Data.Left;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using CS.UI.Left.ProduceType;
using DevelopEngine;

[RequireComponent(typeof(CreateTexture))]
[RequireComponent(typeof(SelectPart))]
[RequireComponent(typeof(SelectTexture))]
public class LoadLocalData : MonoSingleton<LoadLocalData> {
    string reg = "[_*$]";
    public GameObject gameObj;
    GameObject ChangeTexFram;
    GameObject TexFram;
    public WWW www;
    GameObject TexFrame;

    static string resPath = Application.dataPath + "/StreamingAssets";
    public int version = 2;
    public ProduceTypeEnum currentEnum = ProduceTypeEnum.initState;

    public string path;
    public string lastName;

    GameObject wwwStatus;
    GameObject Comment;
    public string LoadPro;

    public List<string> AssetBundleName;
    string extraResources;
    private Texture tt;
    private GameObject go;
    private TextAsset text;

    void Awake() {
        AssetBundleName = new List<string>();
        AssetBundleName.Add("decoration.unity3d");
        AssetBundleName.Add("environment.unity3d");
        AssetBundleName.Add("model.unity3d");
        AssetBundleName.Add("book.unity3d");
        AssetBundleName.Add("product.unity3d");
        AssetBundleName.Add("texture.unity3d");
        AssetBundleName.Add("window.unity3d");
        ChangeTexFram = GameObject.Find("ChangeTex");
        Comment = GameObject.Find("Comment");
        GetComponent<SelectTexture>().enabled = false;
        GetComponent<SelectPart>().enabled = false;

#if UNITY_IPHONE
        path = Application.dataPath + "/Raw/iOS/";
#elif UNITY_ANDROID   
		path = "jar:file://" + Application.dataPath + "!/assets/";
#else    
        path = "file:///" + Application.dataPath + "/StreamingAssets/";
#endif
    }

    public void Unpack(ProduceTypeEnum type) {
      
        if (CreateTexture.Instance.www != null && CreateTexture.Instance.www.assetBundle != null) {
            if (www != null && www != CreateTexture.Instance.www) {
                Clean();
            }
            currentEnum = ProduceTypeEnum.texture;
            www = CreateTexture.Instance.www;
        }
        if (currentEnum == type)
        {
            return;
        }
        currentEnum = type;
        string bundleName = string.Empty;
        
        switch (type)
        {
            case ProduceTypeEnum.window:
                bundleName = "window";
                break;
            case ProduceTypeEnum.environment:
                bundleName = "environment";
                break;
            case ProduceTypeEnum.product:
                bundleName = "product";
                break;
            case ProduceTypeEnum.decoration:
                bundleName = "decoration";
                break;
            case ProduceTypeEnum.texture:
                bundleName = "texture";
                break;
            case ProduceTypeEnum.model:
                bundleName = "model";
                break;
            case ProduceTypeEnum.book:
                bundleName = "book";
                break;
        }
        //检查界面里的立项是加载过的资源
        if (www != null)
        {
            if (www.url.Contains(bundleName) && www.assetBundle != null)
            {
                return;
            }
            Clean();
            StartCoroutine(Load(path + bundleName + ".unity3d", version));
          
        }
        else //第一次进来没资源
        {
            StartCoroutine(Load(path + bundleName + ".unity3d", version));
        }
    }

    public IEnumerator Load(string wwwPath, int version) {
        www = WWW.LoadFromCacheOrDownload(wwwPath, version);
        yield return www;
        if (www.error != null) {
            Debug.LogError("Load Bundle Faile " + wwwPath + " Error Is " + www.error);
            yield break;
        }
    }

    public IEnumerator LoadAll() {
        int needUpdate = 0;
        Caching.maximumAvailableDiskSpace = 1048576000;
        for (int i = 0; i < AssetBundleName.Count; i++) {
            if (!Caching.IsVersionCached(path + AssetBundleName[i], version)) {
                MessageTool.Begin();
                MessageTool.LastingRemind((i + 1) + "/" + AssetBundleName.Count + " ,正在加载资源,请耐心等待...");
                yield return new WaitForSeconds(1f);
                yield return StartCoroutine(Load(path + AssetBundleName[i], version));
                Clean();
                needUpdate++;
            }
        }
        if (Caching.IsVersionCached(path + AssetBundleName[AssetBundleName.Count - 1], version)) {
            if (needUpdate > 0) {
                MessageTool.LastingRemind("加载完成");
                MessageTool.End(1f);
            }
            LoadProduceAndSeriousData.Instance().loadData();
            yield return null;
           MonoSingleton<ProduceTypeManager>.Instance.SetDefaultButton(ProduceTypeEnum.window);
        }
    }

    /// <summary> 实例模型和部件
    /// </summary> 
    public GameObject[] InstanModel(ProduceItemData itemData) {
        this.GetComponent<SelectPart>().enabled = true;

        ProduceTypeEnum currentEnum = (ProduceTypeEnum)System.Enum.Parse(typeof(ProduceTypeEnum), itemData.produceType);
        string produceType = currentEnum.ToString();
        Unpack(currentEnum);
        string componetName = itemData.model;
        GameObject[] modelArr = new GameObject[2];
        if (componetName != null && www.assetBundle.Contains(componetName) == false) {
            Debug.Log("空值了，目前解析的包是：" + lastName);
            MessageTool.Prompted("当前模型为空");
            return null;
        }else
        go = www.assetBundle.LoadAsset(componetName + ".fbx") as GameObject;
        gameObj = (GameObject)Instantiate(go, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0));
        modelArr[0] = gameObj;
        Destroy(modelArr[0].GetComponent<Animator>());
        Transform[] transforms = gameObj.GetComponentsInChildren<Transform>();
        foreach (Transform childTransform in transforms)
        { // 添加box碰撞器
            childTransform.position = Vector3.zero;
            childTransform.tag = SceneInfo.dragTag;

            if (childTransform.GetComponent<MeshRenderer>() != null)
            {
                AddBoxCollider(childTransform.gameObject);
            }
            if (childTransform.name == SceneInfo.boxName)
            {
                modelArr[1] = childTransform.gameObject;
            }
            //产品模型重置材质参数
            Renderer iRender = childTransform.GetComponent<Renderer>();
            if (iRender != null && produceType == "product")
            {
                int mLength = iRender.materials.Length;
                for (int i = 0; i < mLength; i++)
                {
                    ChangeMaterial.ResetMaterial(iRender.materials[i]);
                }
            }
        }
        SelectModeDataDictionary.Instance.saveState = true;
        return modelArr;
    }

    // 更换模型部件贴图
    public void ChangeModelTex(GameObject model, ProduceItemData itemData) {
        if (itemData.textList.Count > 0)
        {
            Transform[] transforms = model.GetComponentsInChildren<Transform>();
            foreach (KeyValuePair<string, string> kv in itemData.textList)
            {
                string partURL = kv.Key;
                string textureUrl = kv.Value;
                int objLength = transforms.Length;

                for (int j = 0; j < objLength; j++)
                {
                    if (transforms[j].gameObject.name == partURL)
                    {//拿到模型物体上要换贴图的部件
                        Renderer iRender = transforms[j].gameObject.GetComponent<Renderer>();
                        if (iRender) {
                            iRender.material.mainTexture = LoadTexture("texture", textureUrl);
                        }
                    }
                }
            }
        }
    }

    public Texture[] getTex(string normapName) {
        Texture[] tex = new Texture[2];
        if (www == null || www.assetBundle == null || www.assetBundle.Contains(normapName) == false) {
            return null;
        }
        return tex;
    }
    //换模型贴图
    public Texture LoadTexture(string produceType, string textureName) {
        if (produceType == string.Empty || textureName == string.Empty) {
            return null;
        }
        ProduceTypeEnum currentEnum = (ProduceTypeEnum)System.Enum.Parse(typeof(ProduceTypeEnum), produceType);
        Unpack(currentEnum);
        string cname = textureName;
        if (www == null || www.assetBundle == null || www.assetBundle.Contains(cname) == false) {
            return null;
        }
        Texture tex = www.assetBundle.LoadAsset(cname) as Texture;
        return tex;
    }

    //ABName为ab包名称 xmlName为xml文档名字
    public XmlDocument getXML(string abName, string xmlName) {
        ProduceTypeEnum currentEnum = (ProduceTypeEnum)System.Enum.Parse(typeof(ProduceTypeEnum), abName);
        Unpack(currentEnum);
        TextAsset textAsset = www.assetBundle.LoadAsset(xmlName) as TextAsset;
        XmlDocument xml = null;
        if (textAsset != null)
        {
            xml = new XmlDocument();
            xml.LoadXml(textAsset.text);
        }
        return xml;
    }


    // 添加box碰撞器
    void AddBoxCollider(GameObject obj) {
        obj.AddComponent<MeshCollider>();
    }

    public void Clean()
    {
        if (www.assetBundle != null)
        {
            www.assetBundle.Unload(false);
        }
    }
}
