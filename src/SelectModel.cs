/*
 * Downloads furniture asset bundles over HTTP into Unity's version cache and serves models,
 * textures, XML and UI atlases from them, holding one bundle open in www at a time. The paths and
 * versions come from VersionInfo.abPath and abVersion, indexed in parallel. LoadAll starts
 * UpdateHandle, which loads the bundle at currentPackageIndex through LoadFirst. LoadFirst then
 * calls LoadOk, which unloads the bundle, advances the index and repeats until every bundle is
 * cached; it then loads the scene and product data. After that, lookups call Unpack to choose the
 * bundle for a product type, as in LoadFromLocalData, but with remote paths.
 */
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
/// Gets the model.
/// </summary>
[RequireComponent (typeof(SelectTexture))]
[RequireComponent (typeof(CreateTexture))]
[RequireComponent (typeof(SelectPart))]
public class SelectModel : MonoSingleton<SelectModel> {
	public GameObject gameObj;
	public WWW www;
	public string path;
	public string lastName;
	private TextAsset text;
	
	/// <summary>
	/// Shared version table; abPath[i] and abVersion[i] describe the same bundle.
	/// </summary>
	private VersionInfo ver;

	public ProduceTypeEnum currentEnum = ProduceTypeEnum.initState;

	private string progress;
	/// <summary>
	/// Bundles whose names appear here are cached without a version record in SaveXML.
	/// </summary>
	private string[] abList = new string[]{"texture", "book", "model"};
	
	public  Dictionary<string, string> versionNew;
	
	public  Dictionary<string, string> versionOld;
	
	/// <summary>
	/// Index into ver.abPath of the bundle being fetched at startup; LoadOk advances it.
	/// </summary>
	private int currentPackageIndex;
	
	private int updateIndex;

	/// <summary>
	/// Set once the whole startup chain finishes, so later LoadFirst calls no longer trigger
	/// LoadOk.
	/// </summary>
	private bool loodOkBol;
	void Awake() {
		ver = VersionInfo.Instance;
		this.GetComponent<SelectTexture>().enabled=false;
		this.GetComponent<SelectPart>().enabled=false;
	}

	void Update() {
		// While a load runs, shows progress every frame; 0.42 progress on the first of seven
		// bundles reads "42%(1/7)".
		if (this.www != null && !this.www.isDone) {
			progress = (this.www.progress * 100).ToString("0") + "%";
			MessageTool.LastingRemind(progress + "(" + (currentPackageIndex + 1) + "/" + ver.abPath.Count + ") ,正在加载资源,请耐心等待...");
		}
	}

	//Unpack the produce's asset bundle by type.
	public void Unpack(ProduceTypeEnum type) {

		// A bundle already opened by CreateTexture is adopted as the texture bundle, once the bundle
		// held so far is unloaded.
		if(CreateTexture.Instance.www != null && CreateTexture.Instance.www.assetBundle != null){
			if(www != null && www != CreateTexture.Instance.www) {
				Clean();
			}
			currentEnum = ProduceTypeEnum.texture;
			
			www = CreateTexture.Instance.www;
		}
		//if not change type, return.
		if (currentEnum == type) {
			return;
		}
		//update type record.
		currentEnum = type;
		string wwwPath = string.Empty;
		// Types outside the switch keep an empty path and version 0.
		int version = 0;
		switch (type) {
		case ProduceTypeEnum.window:
			
			// Each type reads a fixed slot of the version table, so abPath must list at least
			// seven entries in this order.
			wwwPath = ver.abPath[0];
			version = ver.abVersion[0];
			break;
			
		case ProduceTypeEnum.environment:
			
			wwwPath = ver.abPath[1];
			version = ver.abVersion[1];
			break;
		case ProduceTypeEnum.product:
			
			wwwPath = ver.abPath[2];
			version = ver.abVersion[2];
			break;
		case ProduceTypeEnum.decoration:
			wwwPath = ver.abPath[3];
			version = ver.abVersion[3];
			break;
		
		case ProduceTypeEnum.model:

			wwwPath = ver.abPath[4];
			version = ver.abVersion[4];

			break;
		case ProduceTypeEnum.book:
			wwwPath = ver.abPath[5];
			version = ver.abVersion[5];

			break;
		case ProduceTypeEnum.texture:
			
			wwwPath = ver.abPath[6];
			version = ver.abVersion[6];
			
			break;
		default:
			
			break;
		}
		//Skip the same www.
		if(www != null ) {

			// Keeps the held bundle when its URL already contains the requested path and the
			// bundle is still open.
			if(www.url.Contains(wwwPath) && www.assetBundle != null) {
				return;
			}
			Clean();
			
			StartCoroutine(Load(wwwPath, version));
		}
		else {
			StartCoroutine(Load(wwwPath, version));
		}
	}
	/// <summary>
	/// Loads the asset bundle by start.
	/// </summary>
	/// <returns></returns>
	public IEnumerator LoadAll() {

		MessageTool.Begin ();
		versionNew = SaveXML.versionNew;
		versionOld = SaveXML.versionOld;
		// Caps Unity's bundle cache at 1000 MB for all downloaded bundles.
		Caching.maximumAvailableDiskSpace = 1000L * 1024 * 1024; // 1000 MB.
		ver.abPath = VersionInfo.Instance.abPath;
		ver.abVersion = VersionInfo.Instance.abVersion;
				
		if(ver != null){
			yield return new WaitForSeconds(0.5f);
		}

		// Both counters are reset before the chain starts, so the download always begins with the
		// first bundle.
		currentPackageIndex = 0;
		updateIndex = 0;
		// Started without being awaited, so LoadAll finishes while the downloads continue in their
		// own coroutine chain.
		StartCoroutine(UpdateHandle());
		
		
		yield return null;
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
		//Load from cache
		if(this.www == null || this.www.assetBundle == null){
			// A new request is made only when nothing is held or the held bundle is gone;
			// otherwise the existing www is yielded again.
			www = WWW.LoadFromCacheOrDownload("http://" + wwwPath, version);
		}
		yield return www;
		if (www.error != null) {
			
			Debug.LogError("Load Bundle Faile " + wwwPath + " Error Is " + www.error);
		}
		
	}
	/// <summary>
	///加载并缓存，首次加载完后的包
	/// </summary>
	/// <param name="wwwPath">要缓存的包的路径.</param>
	/// <param name="version">更新得到的版本号.</param>
	public IEnumerator LoadFirst(string wwwPath, int version) {
		if(this.www == null || this.www.assetBundle == null){

			www = WWW.LoadFromCacheOrDownload("http://" + wwwPath, version);
		}
		yield return www;

		if (www.error != null) {
			
			Debug.LogError("Load Bundle Faile " + wwwPath + " Error Is " + www.error);
		}
		//为了让匹配每个的缓存
		if(!loodOkBol){

			// Errors are only logged, so a failed bundle still advances the chain.
			StartCoroutine(LoadOk());
		}
	}
	/// <summary>
	/// 下载包并保存包到本地的过程结束时，加载相应的包
	/// </summary>
	/// <returns>The ok.</returns>
	IEnumerator LoadOk() {
		//释放包
		Clean();
		//有一个包加载完后，加载下一个包的资源
		currentPackageIndex++;
				
		if (currentPackageIndex < ver.abPath.Count) {
			//防止ab包加载不出来的时候进入死循环
			if(ver.abPath.Count == 0){
				
				// Each step runs in a new coroutine, so the chain does not nest deeper with each
				// bundle.
				yield return StartCoroutine(LoadOk());
			}
			StartCoroutine(UpdateHandle());
			yield return null;
		} else {
			MessageTool.LastingRemind("加载完成");
			MessageTool.End(1);
			// Once the index passes the last bundle, the scene is loaded. Half a second later,
			// product data loads and the window button becomes the default.
			StartCoroutine(LoadScene.Load());
			yield return new WaitForSeconds (0.5f);
			LoadProduceAndSeriousData.Instance().loadData();
			ProduceTypeManager.Instance.SetDefaultButton(ProduceTypeEnum.window);
			yield return null;
			loodOkBol = true;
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

		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), itemData.produceType);
		string type = enu.ToString ();
		//enu为当前选择的物件类型，此处调用unpack是为了解析出来，选择物件对应的ab包
		this.Unpack (enu);
		
		//itemData.model，为该物件具体的模型名称
		string name = itemData.model;
		GameObject[] modelArr = new GameObject[2];
		// Returns null when the model name is missing from the bundle; a null name skips this
		// check.
		if(name!=null && !(www.assetBundle.Contains(name)))
		{
			Debug.Log("空值了，目前解析的包是："+ lastName);
			MessageTool.Prompted("当前模型为空");
			return null;
		}
		
		GameObject obj = www.assetBundle.LoadAsset(name + ".fbx") as GameObject;
		// The asset is looked up with ".fbx" appended to the stored model name.
		gameObj = Instantiate (obj, new Vector3 (0, 0, 0), Quaternion.Euler (0, 0, 0)) as GameObject;
		modelArr[0] = this.gameObj;
		Destroy (modelArr [0].GetComponent<Animator> ());
		
		Transform[] childrenTra = gameObj.GetComponentsInChildren<Transform> ();
		
		
		foreach (Transform child in childrenTra) {
			child.position = Vector3.zero;
			child.tag = SceneInfo.dragTag;
			
			Renderer renderer = child.GetComponent<Renderer>();
			if (renderer != null) {
				// Walls and ceilings get a BoxCollider only on the box child. Other items get a
				// disabled MeshCollider on the box, plus an enabled MeshCollider on every other
				// rendered part.
				if (itemData.tag == SceneInfo.wallTag || itemData.tag == SceneInfo.ceilingTag) {
					if (child.name == SceneInfo.boxName) {
						modelArr[1] = child.gameObject;
						modelArr[1].AddComponent<BoxCollider>();
					}
				} else if (child.name == SceneInfo.boxName) {
					modelArr[1] = child.gameObject;
					modelArr[1].AddComponent<MeshCollider>().enabled = false;
				} else {
					child.gameObject.AddComponent<MeshCollider>();
				}
				if (type == "product") {
					int matLength = renderer.materials.Length;
					for (int i = 0; i < matLength; i++) {
						//change some material.
						ChangeMaterial.ResetMaterial(renderer.materials[i]);
					}
				}
			}
		}
		// A model without a box child is destroyed, but the array is still returned, with slot 0
		// pointing at the destroyed object.
		if (modelArr[1] == null) {
			MessageTool.Prompted("当前模型:" + name + "有误");
			Destroy (gameObj);
		}
		SelectModeDataDictionary.Instance.saveState =true;
		return modelArr;
	}
	private void AddBoxCollider(GameObject child, string tag, GameObject box)
	{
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
							
							// Textures come from the bundle for the type named by
							// SceneInfo.textureTag, so Unpack may swap the bundle held open.
							partRenderer.material.mainTexture = LoadTexture(SceneInfo.textureTag, value);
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
	/// <param name='normapName'>
	/// Texture name.
	/// </param>
	public Texture[] getTex(string normapName) {
		Texture[] arr = new Texture[2];
		
		
		if(www == null || www.assetBundle == null || !www.assetBundle.Contains(normapName))
		{
			return null;
		}
		return arr;
	}

	public Texture LoadTexture (string produceType, string textureName) {

		// Empty names return null before Unpack, so the held bundle stays unchanged.
		if(produceType == string.Empty || textureName == string.Empty) {
			return null;
		}
		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), produceType);
		Unpack (enu);
		
		string name = textureName;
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
		
		TextAsset asset = www.assetBundle.LoadAsset (xmlName) as TextAsset;
		XmlDocument xd = null;
		if (asset != null) {
			xd = new XmlDocument ();
			xd.LoadXml (asset.text);
		}
		return xd;
	}


	public UIAtlas getAtlas (string abName, string atlasName = "atlas") {

		ProduceTypeEnum enu = (ProduceTypeEnum)Enum.Parse (typeof(ProduceTypeEnum), abName);
		Unpack(enu);

		// Returns null when the bundle has no UIAtlas under that name, which defaults to "atlas".
		UIAtlas asset = www.assetBundle.LoadAsset (atlasName) as UIAtlas;
		
		
		return asset;
	}
	public void Clean() {
		// Needs www to be set; Unload(false) keeps assets already loaded from the bundle.
		if(this.www.assetBundle!=null)
		{
			this.www.assetBundle.Unload(false);
		}      
	}
	/// <summary>
	/// Version Update
	/// </summary>
	private IEnumerator UpdateHandle() {
		if (!Caching.IsVersionCached(ver.abPath[currentPackageIndex], ver.abVersion[currentPackageIndex])) {
			// Takes the sixth '/'-separated segment and strips ".unity3d", so
			// "h/a/b/c/d/window.unity3d" gives "window".
			string abName = (ver.abPath[currentPackageIndex].Split ('/'))[5].Replace(".unity3d", string.Empty);
			StartCoroutine(LoadFirst(ver.abPath[currentPackageIndex], ver.abVersion[currentPackageIndex]));
			
			// Waits a fixed half second rather than for LoadFirst, so the version record may be
			// written before the download ends.
			yield return new WaitForSeconds(0.5f);
			updateIndex++;
			// Bundles not listed in abList get their new version recorded under the name given by
			// MatchName.
			if (Array.IndexOf(abList, abName) == -1){

				SaveXML.UpdateVersion(MatchName(abName));
			}
			
		} else {
			//当Ientro返回之后，如果是重复加载的，则该变量已被叠加，要减回来
			if (updateIndex > 0) {
				// A cached bundle reverses an earlier increment, so updateIndex counts only
				// downloads that were needed.
				updateIndex--;
			}
			StartCoroutine(LoadFirst(ver.abPath[currentPackageIndex], ver.abVersion[currentPackageIndex]));
		}
		
	}

	/// <summary>
	/// Maps a bundle name to its version-record key by substring, so "window_v2" becomes
	/// "doorsWindows"; a name with no match is returned unchanged.
	/// </summary>
	private string MatchName(string name){

		if(name.Contains("window")){
			
			name = "doorsWindows";
		}else if(name.Contains("environment")){

			name = "environment";

		}else if(name.Contains("product")){

			name = "products";
		}else if(name.Contains("decoration")){

			name = "decoration";
		}
		return name;
	}	
}
