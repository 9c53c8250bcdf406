/*
 * Builds a two-level template picker from templateList.xml. Generate adds the picker prefab under
 * the UI root, finds its two grids and scroll panel, parses each child of "data" into a
 * ModelDataObject, and creates one style button per entry. Clicking a style button replaces the
 * thumbnail buttons in the second grid with that style's models. Clicking a thumbnail reads
 * "<name>.xml", passes SpaceData's point list to any sendPointList subscriber and destroys the
 * picker. Generate must run before any click handler, because it sets sm, the prefabs and the
 * grids they all use.
 */
using System.Collections.Generic;
using UnityEngine;
using DevelopEngine;
namespace CS.UI.Right.DrawRoom
{
		//解析xml文件
		public class ModelSelectManager : MonoBehaviour
		{
		
				private GameObject sm;

				private GameObject prefabButtonMode;

				private GameObject prefabButtonSpace;

				private UIGrid gridMode;

				private UIGrid gridSpace;

				private UIPanel scrollPlane;

				/// <summary>
				/// Parsed styles in XML order; both handlers look styles up here by button name.
				/// </summary>
				private List<ModelDataObject> dir;
				private string stylePath ="UIPref/Right/DrawRoom/ModelStyleButton";
		
				private GameObject stylePlane;
		
				public delegate void SendPointList(List<Vector3> pointList);
				public event SendPointList sendPointList; 
				
				/// <summary>
				/// Thumbnail buttons currently shown for the selected style; emptied before each
				/// refill.
				/// </summary>
				List<GameObject> buttonList = new List<GameObject>();
				
				public void Generate ()
				{
						GameObject smGo =Resources.Load ("BRATALIN/AnchorSpaceMode") as GameObject;
						sm = NGUITools.AddChild (MonoSingleton<CommentData>.Instance.UIROOT, smGo);
						
						prefabButtonMode = Resources.Load ("BRATALIN/ButtonMode") as GameObject;
						prefabButtonSpace = Resources.Load ("BRATALIN/ButtonSpace") as GameObject;
						gridMode = TransformHelper.FindChild (sm.transform, "Grid").GetComponent<UIGrid> ();
						gridSpace = TransformHelper.FindChild (sm.transform, "Grid2").GetComponent<UIGrid> ();
						
						scrollPlane = TransformHelper.FindChild (sm.transform, "PanelSpace").GetComponent<UIPanel> ();
						GetModelStyle();
						CreateStyleButton();
				}
		
				//获取xml下的list
				private void GetModelStyle()
				{
								// Each child element of "data" becomes one entry, and each of that
								// child's own children adds its "name" attribute to modelList.
								dir = null;
								if (dir == null) {
									dir = new List<ModelDataObject>();
									System.Xml.XmlDocument xd = MonoSingleton<SelectModel>.Instance.getXML(ProduceTypeEnum.model.ToString(),"templateList.xml");
					
									if(xd!=null){
										System.Xml.XmlNode xn = xd.SelectSingleNode("data");  
										foreach (System.Xml.XmlNode childNode in xn)
										{ 
											ModelDataObject mdo = new ModelDataObject();
											System.Xml.XmlElement xe = (System.Xml.XmlElement)childNode;//将子节点类型转换为XmlElement类型
											mdo.id = xe.GetAttribute("id");
											mdo.name = xe.GetAttribute("name");
											foreach (System.Xml.XmlNode nl in childNode)
											{
												xe = (System.Xml.XmlElement)nl;
												mdo.modelList.Add(xe.GetAttribute("name"));
											}
											dir.Add(mdo);
										}
									}
								}
								
		
		
				}

				private void CreateStyleButton ()
				{
						if (sm == null) {
								Debug.Log ("模型风格预制键没有加载到，清检查路径:" + stylePath);
				
								return;
						}
				
						// Walks the styles backwards, so with three styles the buttons are created
						// for indexes 2, 1, 0.
						for (int i = dir.Count - 1; i >= 0; i--) {
				
								GameObject go = NGUITools.AddChild (gridMode.gameObject, prefabButtonMode);
								go.name = dir [i].name;
								go.transform.FindChild ("Label").GetComponent<UILabel> ().text = go.name;
				
								UIEventListener.Get (go).onClick += OnClickButtonMode;
				
								// The last style is preselected and its thumbnails are filled at
								// once, so the picker opens with a populated space grid.
								if (i == dir.Count - 1) {
										go.GetComponent<UIToggle> ().startsActive = true;
										OnClickButtonMode (go);
								}
						}
						gridMode.repositionNow = true;
				}
				private void clickMode(GameObject target){
					
					gridSpace.repositionNow = true;
					// A false result means the named XML file was not found, and the picker stays
					// open.
					bool exis = ModelDataReadAndWrite.Instance.Read(target.name+".xml", true);
					if(!exis)
					{
						print("该文件不存在");
						return;
					}
					// Without a subscriber the point list is not sent and the picker is not
					// destroyed.
					if(sendPointList!= null)
					{
						sendPointList(CS.Data.SpaceData.SpaceData.Instance.Point3);
						DestroyThis();
					}
				}
				private void OnClickButtonMode (GameObject target)
				{
						
						List<string> tempData = new List<string>();
						for (int i = 0; i < dir.Count; i++) {
								// The first style whose name matches wins; with no match tempData
								// stays empty, so the old thumbnails are only cleared.
								if (dir [i].name == target.name) {
										tempData = dir [i].modelList;
										break;
								}
						}

						//首先清除数据
						while (buttonList.Count > 0) {
								UnityEngine.Object.Destroy (buttonList [0]);
								buttonList.RemoveAt (0);
						}
						if (tempData.Count <= 0) {
								return;
						} else {
								for (int i = 0; i < tempData.Count; i++) {
										GameObject go = NGUITools.AddChild (gridSpace.gameObject, prefabButtonSpace);
										UITexture texture = go.GetComponent<UITexture>();
										texture.mainTexture = MonoSingleton<SelectModel>.Instance.LoadTexture(ProduceTypeEnum.model.ToString(),tempData[i]+".png"); 
										go.name = tempData [i];
										// Assignment rather than += keeps each thumbnail bound to
										// exactly one handler.
										UIEventListener.Get (go).onClick = clickMode;
										buttonList.Add (go);
								}
								gridSpace.repositionNow = true;
								if(scrollPlane)
								{
									// Restores a fixed panel position and a zero clip offset so a
									// freshly filled list starts unscrolled.
									scrollPlane.transform.localPosition = new Vector3(-271,50,0);
									scrollPlane.clipOffset = Vector2.zero;
								}
						}
				}
				/// <summary>
				/// Destroying sm also removes every style and thumbnail button, since they were
				/// added as children of its grids.
				/// </summary>
				public void DestroyThis(GameObject target = null){
					Object.Destroy(sm);
				}
	}
}
