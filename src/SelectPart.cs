using System.Collections.Generic;
using System.Text.RegularExpressions;
using CS.Data;
using CS.Drag;
using CS.UI;
using UnityEngine;
using System;
using DevelopEngine;
/// <summary>
/// Selects the part and inits part data.
/// </summary>
public class SelectPart : MonoSingleton<SelectPart> {


	#region UIObject
	private GameObject curObject;

	//a uiGird for button.
	private GameObject uiGird;
	//a UITexture for model Texture.
	public static UITexture uiTexture;
	private string reg = "[_*$]";
	#endregion


	#region variable

	private int count;

	//上一次点击的物体
	private GameObject lastObject;
	//选中物体的父类.
	public GameObject objPar;
	//设置坐标，是否单独删除模型，方便移动
	private SelectObject selectObject;

	private UI_RightMenu menu;

	private bool isTrue = false;

	private string[] objNames = new string[]{
		"zm", "zp", "plasticsgh", "mb", "cloth", "ls", "ct", "db"
	};
	
	//模型部件名
	public static string partName;
	//点击该按钮时，当前的模型
	public static GameObject currentModel;
	//当前点击的物体名称。
	public string buttonName;
	
	//上一次点击的物体名称。
	public string lastButtonName;
	//模型的part部分
	public List<GameObject> part = new List<GameObject>();

	
	private float time = 0;
	
	private Vector2 pos1;
	
	private Vector2 pos2;
	//记录模型可换部分得前缀和后缀
	public List<string> list = new List<string>();
	public List<string> prefix = new List<string>();

	//object name turn "_" count.
	private string[] str;

	private List<string> buttonNames = new List<string>();

	#endregion
	/// <summary>
	/// Filt this model.
	/// </summary>
	/// <param name='objPar'>
	/// Model.
	/// </param>
	public List<GameObject> filtModel(GameObject objPar) {
		//当点击另一个模型的时候，初始化part
		if (objPar.name.Contains("Clone") && part.Count != 0) {
			
			part.Clear();
			list.Clear();
			prefix.Clear();

		}
		string name = objPar.name;
		// With no underscore in the name, LastIndexOf gives -1, so the whole name is used.
		partName = name.Substring (name.LastIndexOf("_") + 1);
		//录入所有的part模型在part链表
		if (objPar.name.Contains ("Clone")) {
			Transform[] tran = objPar.GetComponentsInChildren<Transform> ();
			foreach (Transform tr in tran) {
				// Only names containing '_', '*' or '$' are checked as parts.
				bool isMatch = Regex.IsMatch(tr.name, reg);
				if(isMatch) {
					str = tr.name.Split('_');
					for(int i=0;i<str.Length;i++) {
						str[i] = str[i].ToLower();
					}
					// Names with 2, 3 or 4 segments keep the part code in segment 0, 1 or 2; the
					// prefix is always segment 0.
					if(str.Length == 2) {
						int index = Array.IndexOf(objNames, str[0]);
						if (index != -1) {
							prefix.Add(str[0]);
							list.Add(str[0]);
							part.Add(tr.gameObject);
						}
					}
					if (str.Length == 3) {
						int index = Array.IndexOf(objNames, str[1]);
						if (index != -1) {
							prefix.Add(str[0]);
							list.Add(str[1]);
							part.Add(tr.gameObject);
						}
					}
					if (str.Length == 4) {
						int index = Array.IndexOf(objNames, str[2]);
						if (index != -1) {
							prefix.Add(str[0]);
							list.Add(str[2]);
							part.Add(tr.gameObject);
						}
					}
				}
			}

			// str holds the last matching child name, so whether buttons are created depends on
			// that child alone.
			if (str != null && str.Length > 1) {
				int index = Array.IndexOf(objNames, str[1]);
				if (index != -1) {
					CreateButton ();
				}
			}
		}
		if (curObject != null && curObject.name != "Arrows(Clone)") {
			lastObject = TransformHelper.FindDataParent(curObject);
		}
		return part;
	}
	/// <summary>
	/// Empty the specified parent.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public void empty(GameObject parent) {
		while (part.Count > 0) {
			part.RemoveAt(0);
		}


		emptyButton(parent);
		
	}

	/// <summary>
	/// Clear buttons.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public void emptyButton(GameObject parent) {
		
		// Destroy takes effect at frame end, so childCount stays the same during this loop.
		for (int i = 0; i < parent.transform.childCount; i++) {
			UnityEngine.Object.Destroy(parent.transform.GetChild(i).gameObject);
		}
		
	}
	/// <summary>
	/// Creates the button.
	/// </summary>
	public void CreateButton() {
		for (int i = 0; i < part.Count; i++) {
		}
		list.Clear();
	}
	/// <summary>
	/// Sets the name of the button.
	/// </summary>
	/// <param name='PartName'>
	/// Part name.
	/// </param>
	public string SetButton(string PartName) {

		this.gameObject.GetComponent<SelectTexture>().enabled=true;


		PartName = PartName.ToLower ();

		// Order matters: the first code contained in the name wins, so "zm" is checked before the
		// others.
		if (PartName.Contains ("zm")) {
			return "桌面";
		}else if (PartName.Contains ("zp")) {
			return "桌屏";
		}else if (PartName.Contains ("mb")) {
			return "面板";
		}else if (PartName.Contains ("ct")) {
			return "插条";
		}else if (PartName.Contains ("ls")) {
			return "拉手";
		}else if (PartName.Contains ("cloth")) {
			return "布料";
		}else if (PartName.Contains ("plas")) {
			return "塑料";
		}else if (PartName.Contains ("db")) {
			return "侧板";
		}
		
		
		return string.Empty;
	}
	/// <summary>
	/// add a handler for click
	/// </summary>
	/// <param name="button"></param>
	public void ButtonClick(GameObject button) {
		this.gameObject.GetComponent<SelectTexture>().enabled=true;
		if (buttonName != null) {
			//Get the button on the last click
			lastButtonName = buttonName;
		}
		//Get the button on the click
		buttonName = button.name;

		//响应点击事件，刷新纹理
		TexButton.Instance.ChangeTex();

	}
	/// <summary>
	/// select texture reset UI.
	/// </summary>
	public void Open() {
		this.gameObject.GetComponent<SelectTexture>().enabled=true;
		this.enabled = false;
	}
	private void ClearTex() {
		uiGird = GameObject.Find("UIGrid");
		for (int i = 0; i < uiGird.transform.childCount; i++) {
			UnityEngine.Object.Destroy(uiGird.transform.GetChild(i).gameObject);
		}
	}
}
