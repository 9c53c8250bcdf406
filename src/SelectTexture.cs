/*
 * Swaps the texture on the currently selected model part when a texture thumbnail is clicked. The
 * texture comes from CreateTexture's bundle, and the part comes from SelectPart's part list. The
 * change is then recorded in the model's ItemData.
 */
using CS.Data;
using CS.Data.Left;
using CS.Drag;
using UnityEngine;
using DevelopEngine;
/// <summary>
/// Selects the texture.
/// </summary>
public class SelectTexture : MonoSingleton<SelectTexture> {
   
	//点击某张贴图获得该物体
	public GameObject curObject;
	//物体的名字=随机物体名string package
	public string objName;
	//WWW引入类型的，从AssetBundle对象中加载资源，这里不是使用WWW的这个功能
	private WWW www;
	private GameObject uiRoot;

	private ProduceItemData changetex;
	#region MonoBehaviour functions

	void Awake() {

		changetex = new ProduceItemData();
	}
	void OnGUI() {
		//当点击贴图的时候替换模型上的贴图
		Event e = Event.current;
		// Only a single mouse-down counts; double clicks are ignored.
		if (e.isMouse && e.type == EventType.MouseDown && e.clickCount == 1)
		{
			RaycastHit h;
			if (UICamera.Raycast(Input.mousePosition, out h)) {
				curObject = h.collider.gameObject;
				if (curObject.tag == "texture") {
					//得到贴图的名字
					objName = curObject.GetComponent<UITexture>().mainTexture.name ;

					if (objName == null) {
						return;
					}

					this.InstanceTex ();

				}
			}
			
		}
	}
	/// <summary>
	/// Instances the model.
	/// </summary>
	void InstanceTex() {

		Texture value = CreateTexture.Instance.www.assetBundle.LoadAsset (objName) as Texture;
		//选中部件的名字
		string buttonName = SelectPart.Instance.buttonName;

		// The part index is the last character of the button name, so "part3" selects part[3];
		// only indices 0–9 can be expressed.
		int index = int.Parse(buttonName.Substring(buttonName.Length - 1, 1));
		Renderer partRenderer = SelectPart.Instance.part[index].GetComponent<Renderer> ();
		GameObject model = TransformHelper.FindDataParent (SelectPart.Instance.part [0]);
		if (partRenderer == null) {
			Debug.Log("模型part部分没有材质球,当前模型为:" + TransformHelper.FindDataParent(SelectPart.Instance.part[0]).name);
			GameObject subObject = SelectPart.Instance.part[index];
			// Falls back to the child named after the part plus "_MeshPart0" when the part has no
			// Renderer of its own.
			partRenderer = subObject.transform.FindChild(subObject.name + "_MeshPart0").GetComponent<Renderer>();
		}

		//替换相应组件的贴图
		partRenderer.material.mainTexture = value;
		partRenderer.material = ChangeMaterial.ResetMaterial(partRenderer.material);
		string name = (Camera.main.GetComponent<SelectObject>().Target.name);
		// Drops the last seven characters, such as a trailing "(Clone)".
		name = name.Substring(0, name.Length - 7);
		//更改模型成员变量贴图替换的字典
		model.GetComponent<CS.Data.ItemData>().data.updateMaterial(SelectPart.Instance.part[index].name, objName);
		// Keeps TexCount equal to the number of recorded part-to-texture entries.
		model.GetComponent<CS.Data.ItemData>().data.TexCount = model.GetComponent<CS.Data.ItemData>().data.textList.Count;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	private void Clean(WWW  www) {

		www.assetBundle.Unload(false);		
	}
	//关闭窗口
	private void Close () {
		this.enabled = false;
		this.GetComponent<SelectPart>().enabled=true;
	}
	
	#endregion
}
