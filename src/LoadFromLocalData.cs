using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CS.Data;
using CS.Data.Left;
using CS.UI.Left.ProduceType;
using UnityEngine;
using DevelopEngine;
/// <summary>
/// Gets the model from the local files.
/// </summary>
[RequireComponent (typeof(SelectPart))]
[RequireComponent (typeof(CreateTexture))]
[RequireComponent (typeof(SelectTexture))]
public class LoadFromLocalData : MonoSingleton<LoadFromLocalData> {
	

	/// <summary>
	/// Last model instantiated by InstanModel; it is overwritten on each call.
	/// </summary>
	public GameObject gameObj;

	private string reg = "[_*$]";

	private GameObject ChangeTexFram;

	private GameObject TexFram;

	/// <summary>
	/// The one bundle currently held open; Unpack, Clean and every asset lookup share it.
	/// </summary>
	public WWW www;

	private GameObject TexFrame;

	public string path;

	public string lastName;

	private GameObject wwwStatus;

	private GameObject Comment;

	/// <summary>
	/// Product type of the bundle in www; Unpack compares against it to skip reloading the same
	/// type.
	/// </summary>
	public ProduceTypeEnum currentEnum = ProduceTypeEnum.initState;

	private static string resPath = Application.dataPath + "/StreamingAssets";
	
	public int version;

	public  string LoadPro;

	/// <summary>
	/// LoadAll walks this list in order, and its last entry decides whether setup finishes.
	/// </summary>
	public List<string> AssetBundleName;

	private string extraResources;
	private Texture tt;
	private GameObject go;
	private TextAsset text;
	void Awake() {

		//Apply version.
		version = ConfigData.instance.GetInt ("version", "ver");
		//Init asset bundle names.
		this.AssetBundleName = new List<string> ();
		AssetBundleName.Add ("decoration.unity3d");
		AssetBundleName.Add ("environment.unity3d");
		AssetBundleName.Add ("model.unity3d");
		AssetBundleName.Add ("book.unity3d");
		AssetBundleName.Add ("product.unity3d");
		AssetBundleName.Add ("texture.unity3d");
		AssetBundleName.Add ("window.unity3d");
		ChangeTexFram = GameObject.Find ("ChangeTex");
		Comment = GameObject.Find ("Comment");
	
		
		// SelectPart and SelectTexture stay off until a model exists; InstanModel turns SelectPart
		// on.
		this.GetComponent<SelectTexture>().enabled=false;
		this.GetComponent<SelectPart>().enabled=false;


		path = "file:///" + Application.dataPath + "/StreamingAssets/";
	}

	//Unpack the produce's asset bundle by type.
	public void Unpack(ProduceTypeEnum type) {

		// A bundle already opened by CreateTexture is adopted as the texture bundle, once the bundle
		// held so far is unloaded, so later texture lookups reuse it instead of downloading again.
		if(CreateTexture.Instance.www != null && CreateTexture.Instance.www.assetBundle != null){
			if(www != null && www != CreateTexture.Instance.www) {
				this.Clean();
			}
			currentEnum = ProduceTypeEnum.texture;
			
			www = CreateTexture.Instance.www;
		}
		//if not change type, return.
		if(currentEnum == type) {

			return;
		}
		//update type record.
		currentEnum = type;
		// Stays empty for types the switch does not list, so the URL becomes path + ".unity3d".
		string wwwPath = string.Empty;
		switch(type) {
		case ProduceTypeEnum.window:
			wwwPath = "window";

			break;
		case ProduceTypeEnum.environment:
			wwwPath = "environment";

			break;
		case ProduceTypeEnum.product:
			wwwPath = "product";
			break;
		case ProduceTypeEnum.decoration:
			wwwPath = "decoration";
			break;
		case ProduceTypeEnum.texture:
			wwwPath = "texture";

			break;
		case ProduceTypeEnum.model:
			wwwPath = "model";

			break;
		case ProduceTypeEnum.book:
			wwwPath = "book";

			break;
		default:
			
			break;
		}
		//Skip the same www.
		if(this.www != null ) {

			// The held bundle is kept when its URL contains the type name, e.g.
			// ".../product.unity3d" for product, and the bundle is still open.
			if(www.url.Contains(wwwPath) && www.assetBundle != null) {
				return;
			}
			this.Clean();
			// Clean runs before Load because Load replaces www, and the old bundle would otherwise
			// stay loaded.
			StartCoroutine(Load(this.path + wwwPath + ".unity3d", version));
		}
		else{

			StartCoroutine(Load(this.path + wwwPath + ".unity3d", version));
		}
	}
	/// <summary>
	/// Load the Asset Bundle From Path.
	/// </summary>
	/// <returns>
	/// The load.
	/// </returns>
	/// <param name='wwwPath'>
	/// Www path.
	/// </param>
	public IEnumerator Load(string wwwPath, int version) {
		
		www = WWW.LoadFromCacheOrDownload(wwwPath, version);
		
		yield return www;
		
		if (www.error != null) {
			
			Debug.LogError("Load Bundle Faile " + wwwPath + " Error Is " + www.error);
			yield break;
		}
	}
	/// <summary>
	/// Loads the asset bundle by start.
	/// </summary>
	/// <returns></returns>
	public IEnumerator LoadAll() {

		int needUpdate = 0;

		// Caps Unity's bundle cache at 1000 MB, so all seven bundles must fit within it.
		Caching.maximumAvailableDiskSpace = 1000L * 1024 * 1024; // 1000 MB.
		for (int i = 0; i < AssetBundleName.Count; i++) {
			// Only uncached bundles are loaded; for the second of seven, the message shows "2/7".
			if (!Caching.IsVersionCached(path + AssetBundleName[i], version)){
				MessageTool.Begin ();
				MessageTool.LastingRemind((i+1) + "/" + AssetBundleName.Count + " ,正在加载资源,请耐心等待...");
				yield return new WaitForSeconds (1);
				// The load is waited for, so the Clean call below frees the loaded bundle.
				yield return StartCoroutine(this.Load(path + AssetBundleName[i], version));
				// Each bundle is unloaded right after it is cached, so only one bundle is held
				// open during startup.
				Clean();
				needUpdate ++;
			} 			
		}

		// Setup finishes once, after the loop, if the last bundle in the list is cached.
		if (Caching.IsVersionCached(path + AssetBundleName[AssetBundleName.Count - 1], version)) {
			if (needUpdate > 0){
				MessageTool.LastingRemind ("加载完成");
				MessageTool.End (1);
			}
			// Product data is loaded first, and one frame passes before the window button is
			// chosen as the default.
			LoadProduceAndSeriousData.Instance ().loadData ();	
			yield return null;	
			ProduceTypeManager.Instance.SetDefaultButton(ProduceTypeEnum.window);
	 	}

	}
	
	/// <summary>
	/// Instans the model.
	/// </summary>
	/// <returns>
	/// The model.
	/// </returns>
	public GameObject[] InstanModel(ProduceItemData itemData) {

		this.gameObject.GetComponent<SelectPart>().enabled=true;

		// Enum.Parse throws if produceType is not an exact ProduceTypeEnum name.
		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), itemData.produceType);
		string type = enu.ToString ();

		this.Unpack (enu);
		//itemData.model表示ab包里面存储的名称
		string name = itemData.model;

		// Slot 0 holds the instance; slot 1 holds its child named SceneInfo.boxName, or stays null
		// if there is none.
		GameObject[] modelArr = new GameObject[2];

		// Returns null only when a name is given but the bundle lacks it; a null name goes on to
		// LoadAsset("null.fbx"-style lookups via string concatenation.
		if(name!=null && !(www.assetBundle.Contains(name)))
		{
			Debug.Log("空值了，目前解析的包是："+ lastName);
			MessageTool.Prompted("当前模型为空");
			return null;

		}
		
		GameObject obj = www.assetBundle.LoadAsset(name + ".fbx") as GameObject;
		gameObj = Instantiate (obj, new Vector3 (0, 0, 0), Quaternion.Euler (0, 0, 0)) as GameObject;
		
		modelArr[0] = this.gameObj;
		// The imported Animator is removed, so the model does not animate.
		Destroy (modelArr [0].GetComponent<Animator> ());
		
		Transform[] childrenTra = gameObj.GetComponentsInChildren<Transform> ();
		
		
		foreach (Transform child in childrenTra) {
			// Every descendant is moved to the world origin and given the drag tag, which makes
			// every part draggable.
			child.position = Vector3.zero;
			child.tag = SceneInfo.dragTag;

			if(child.GetComponent<MeshRenderer>() != null){
				// Any part with a MeshRenderer gets a MeshCollider through AddBoxCollider, so
				// clicks can hit it.
				AddBoxCollider(child.gameObject);
			}

			if(child.name == SceneInfo.boxName) {
				
				modelArr[1] = child.gameObject;
			}
			Renderer renderer = child.GetComponent<Renderer>();
			if (renderer != null && type == "product") {
				int matLength = renderer.materials.Length;
				for (int i = 0; i < matLength; i++) {
					// Reading renderer.materials gives per-renderer material instances, so
					// resetting them leaves the shared bundle materials unchanged.
					ChangeMaterial.ResetMaterial(renderer.materials[i]);
				}
			}
		}
		SelectModeDataDictionary.Instance.saveState =true;
		return modelArr;
	}

	/// <summary>
	/// run Change Model's Texture.
	/// </summary>
	/// <param name='model'>
	/// Model.
	/// </param>
	/// <param name='itemData'>
	/// Item info;
	/// </param>
	public void ChangeModelTex(GameObject model, ProduceItemData itemData) {
		// textList maps part names to texture names; each matching descendant that has a Renderer
		// gets its texture.
		if (itemData.textList.Count > 0) {
			Transform[] tran = model.GetComponentsInChildren<Transform> ();
			foreach (KeyValuePair<string, string> kvp in itemData.textList) {
				string key = kvp.Key;
				string value = kvp.Value;
				int length = tran.Length;
				for(int i=0;i<length;i++) {
					if(tran[i].gameObject.name == key) {
						Renderer partRenderer = tran[i].gameObject.GetComponent<Renderer>();
						if(partRenderer) {
							
							// LoadTexture unpacks the texture bundle, which may replace the bundle
							// that was used to build the model.
							partRenderer.material.mainTexture = LoadTexture("texture", value);
						}
					}
				}
			}
		}

	}
	/// <summary>
	/// Gets the tex.
	/// </summary>
	/// <returns>
	/// The tex.
	/// </returns>
	public Texture[] getTex(string normapName) {
		Texture[] arr = new Texture[2];
		
		if(www == null || www.assetBundle == null || !www.assetBundle.Contains(normapName))
		{
			return null;
		}
		return arr;
	}

	public Texture LoadTexture (string produceType, string textureName) {
		
		// Empty names return null before Unpack runs, so the held bundle is not switched.
		if(produceType == string.Empty || textureName == string.Empty) {
			return null;
		}
		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), produceType);
		Unpack (enu);
		
		string name = textureName;

		// Returns null when no bundle is open or the texture name is absent from it.
		if(www == null || www.assetBundle == null || !www.assetBundle.Contains(name))
		{
			return null;			
		}

		Texture tex = www.assetBundle.LoadAsset (name) as Texture;
		
		
		return tex;
	}

	public XmlDocument getXML (string abName, string xmlName) {
		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), abName);
		Unpack(enu);
		
		// Returns null when the bundle has no TextAsset by that name; LoadXml throws on malformed
		// XML text.
		TextAsset asset = www.assetBundle.LoadAsset (xmlName) as TextAsset;
		XmlDocument xd = null;
		if (asset != null) {
			xd = new XmlDocument ();
			xd.LoadXml (asset.text);
		}
		return xd;
	}
	void AddBoxCollider(GameObject obj)
	{
		obj.AddComponent<MeshCollider>();
	}

	public void Clean() {
	    // Needs www to be set; Unload(false) frees the bundle but keeps assets already loaded from
	    // it.
	    if(this.www.assetBundle!=null)
		{
		    this.www.assetBundle.Unload(false);
		}   
		
	}
	
}
