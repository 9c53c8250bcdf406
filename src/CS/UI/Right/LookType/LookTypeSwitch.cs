/*
 * Switches the main camera between an orthographic "2D" plan and a 3D "Roam" view through a row of
 * sprite buttons under the UI's Right node. A click goes through clickTypeSwitchButton to
 * setLookType. setLookType first makes sure the room exists via createRoom, which builds it once
 * from SpaceData's points and then restores textures and saved models over later frames. It then
 * configures CameraRoam, lighting, clear flags and the toolbar buttons. Update turns camera
 * roaming off for mouse presses that hit UI and back on for the others. Awake builds the buttons,
 * so it must run before setDefaultLookType or SetBt look them up by name.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using CS.CreateSpace.Space;
using CS.Data.Left;
using CS.Data.SpaceData;
using DevelopEngine;
namespace CS.UI.Right.LookType
{
		//LookType类型切换----->切换相关的摄像机View
		public  class LookTypeSwitch :MonoSingleton<LookTypeSwitch>
		{
			/// <summary>
			/// 后期可配置扩展
			/// </summary>
			private string[] images =new string[]{"2D", "Roam"};
		
			private CameraRoam cameraRoam;

			private GameObject typeContainer;

			private UIAtlas uiAtlas;

			//场景根节点
			private GameObject room;

			/// <summary>
			/// Stays empty until the first switch and is assigned only after a switch finishes.
			/// </summary>
			private string currentLookType = string.Empty;

			/// <summary>
			/// The clicked button whose "select" overlay is currently shown.
			/// </summary>
			private GameObject currentType; //指向当前play的gameobject

			private MouseFollowRotation camerController;

			private bool cameraRoamStae;
			
			/// <summary>
			/// When false, Update never re-enables roaming; set through SetCameraMove.
			/// </summary>
			private bool CameraIsMove = true;
			

			public string CurrentLookType {
				get {
						return currentLookType;
				}
			}
			
			//多选半透明效果
			private bool isMul = false;

			private Transform uiroot;

			private GameObject roomPlane2D;

			private GameObject nav;

			private GameObject navPref;
			private GameObject photoButton;

			private GameObject objPrefab;

			/// <summary>
			/// Set on the first Roam switch; from then on, each switch to 2D calls SeeWall's
			/// Recover.
			/// </summary>
			private bool isChange;  //判断2D3D只是做一次

			/// <summary>
			/// Total saved models, used as the denominator in the loading progress text.
			/// </summary>
			private int modelNumder;  //模型数量

			public CS.Drag.DragAndDrog drag;

			private CS.Drag.SelectObject selectObject;
			private ButtonManger buttonManger;
			private Ranging ranging;
			private GameObject rangeButton;
			GameObject Top;
			GameObject multBG;
			GameObject right;
			void Awake ()
			{		
				uiroot = GameObject.Find("UI Root").transform;
				right = TransformHelper.FindChild(uiroot,"Right").gameObject;
				photoButton = TransformHelper.FindChild(uiroot,"CameraButton").gameObject;
				Top = TransformHelper.FindChild(uiroot,"Top").gameObject;
				multBG = TransformHelper.FindChild(uiroot,"Multiple").gameObject;
				buttonManger = Top.GetComponent<ButtonManger>();
				uiAtlas = Resources.Load ("Atlases/Top/TopUIAtlas", typeof(UIAtlas)) as UIAtlas;
				
				typeContainer = new GameObject ("LookTypeSwitch");
				typeContainer.transform.parent = right.transform;
				typeContainer.transform.localScale = Vector3.one;
				// Buttons sit 118 units apart, so "2D" is at x=0 and "Roam" at x=118.
				typeContainer.transform.localPosition = new Vector3(800,643,0);

				for (int i = 0; i < images.Length; i++) {
						GameObject go=CreateButtonTypeSwitchButton(images [i]);
						go.transform.parent = typeContainer.transform;
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = new Vector3(118*i, 0, 0);
				}
				camerController = gameObject.AddComponent<MouseFollowRotation> ();
				roomPlane2D = GameObject.Find("RoomPlane2D");
				
				navPref= Resources.Load ("Jy/MinMapCamera") as GameObject;
				gameObject.AddComponent<CS.Drag.SetChartletSize>();
				// The switch row stays hidden until setDefaultLookType shows it.
				SetGameobjectActive(false);
				
				drag = gameObject.AddComponent <CS.Drag.DragAndDrog>();
				// Update reads selectObject.pitchState, so the main camera must carry a
				// SelectObject.
				selectObject = Camera.main.GetComponent<CS.Drag.SelectObject>();
				

				
			}
	
			public void SetGameobjectActive(bool bol = false)
			{
				typeContainer.SetActive(bol);
			}
			private void clickTypeSwitchButton (GameObject target)
			{
				
				// Navigation clicks only toggle the minimap and never change the look type.
				if(target.name =="Navigation"|| target.transform.parent.gameObject.name == "Navigation"){
					setNav(target.name);
					return;
				}
				else if(target.name != "Move" && target.name != "select")
				{
					// Each button's "select" overlay also calls this handler; its name excludes it
					// here, so clicking the overlay changes nothing.
					if(currentType!=null && currentType != target)
					{
						Transform sel = currentType.transform.Find("select");
						if(sel)
						{
							sel.gameObject.SetActive(false);
						}
					}
					setLookType (target.name);
					currentType = target;
					Transform select = currentType.transform.Find("select");
					if(select)
					{
							select.gameObject.SetActive(true);	
					}
				}
		
			}

			private void setLookType (string lookType = "2D")
			{
				// The minimap receives the look type from before this switch, because
				// currentLookType is updated only at the end.
				if(nav!=null)
				{
					nav.GetComponent<MapRay>().CurrentLookType =  currentLookType;
				}
				// The room must exist before the camera is set up for either view.
				createRoom ();
		
				// CameraRoam is added once, on the main camera, and reused for every later switch.
				if (cameraRoam == null) {
						cameraRoam = Camera.main.gameObject.AddComponent<CameraRoam> ();
				}
		
				switch (lookType) {
				case "2D":	
						// Finishes any running DOTween tween on the camera right away, so it
						// cannot run on over the orthographic setup.
						Camera.main.gameObject.transform.DOComplete();
						
						rangeButton = GameObject.Find("AnchorTop").transform.FindChild("RangingButton").gameObject;
						StartButton(true);
						if (isChange) {
								MonoSingleton<CS.BRATALIN.camera.SeeWall>.Instance.Recover ();
						}
						
						CameraRoamStatus (true);
						
						MonoSingleton<LightController>.Instance.SetSunByType(LightController.StatusLight.Plane);
						Camera.main.clearFlags =CameraClearFlags.SolidColor;
						cameraRoam.SetOrthographic ();
						break;
				case "Roam":
						
						MonoSingleton<UIController>.Instance.HideUI ();
						CameraRoamStatus (true);
						StartButton(false);
						// Roam leaves multi-select and clears ranging, since those buttons are
						// disabled in this view.
						if(buttonManger.isMul)
						{
							buttonManger.CancelMul();
						}
						
						isChange = true;
						// rangeButton is set only by a switch to 2D, so ranging is cleared only
						// after 2D has been visited.
						if(rangeButton != null)
						{
							buttonManger.RangingClear();
						}
						cameraRoam.Set3D ();
						// The saved camera pose is applied once, on the first Roam after the room
						// was built.
						if(recordBol)
						{
							recordBol = false;
							cameraRoam.RecoveryCamera(SpaceData.Instance.CameraPosition,SpaceData.Instance.CameraRotation);
							cameraRoam.SetCamera3D ();
						}
						MonoSingleton<LightController>.Instance.SetSunByType(LightController.StatusLight.Roam);
						MonoSingleton<CeilingController>.Instance.Done();
						Camera.main.clearFlags =CameraClearFlags.Skybox;
						break;
				}
		
		
				// An unrecognised lookType matches no case but is still stored here, after the
				// room has been created.
				currentLookType = lookType;
		}
			/// <summary>
			/// In 2D the ranging and multiple buttons are enabled, in Roam they are disabled, and
			/// the photo button stays enabled through the default; each button is skipped if it
			/// does not exist.
			/// </summary>
			private void StartButton(bool isRange, bool isPhoto = true)
			{
				if(rangeButton)
				{
					UIButton r_btu = rangeButton.GetComponent<UIButton>();
					if(r_btu)
					{
						r_btu.enabled = isRange;
					}
				}
				if(photoButton)
				{
					UIButton p_btu = photoButton.GetComponent<UIButton>();
					if(p_btu)
					{
						p_btu.enabled = isPhoto;
					}
				}
				if(multBG)
				{
					UIButton m_btu = multBG.GetComponent<UIButton>();
					if(m_btu)
					{
						m_btu.enabled = isRange;
					}
				}
			}

			//--------------------------navigation
			private void setNav (string lookType)
			{
				bool isActive = nav?!nav.activeSelf:true;
				// The minimap camera is created at most once, and only outside 2D.
				if ("Navigation" == lookType && currentLookType != "2D" && navPref && nav == null) { 
		
						nav = Instantiate (navPref, Vector3.zero, Quaternion.identity) as GameObject;

				}
		}
			
			
			//切换摄像机
			private void changeCamercal (string type)
			{
				if (Camera.main == null) {
						return;
				}
				
		}
			//---------------------------createRoom
			private void createRoom ()
			{
				List<Vector3> list = SpaceData.Instance.Point3; 
					// Builds only when points exist and no room is held; with an empty Point3,
					// nothing is built and room stays null.
					if(list.Count>0 && room == null)
					{
							room = MonoSingleton<CreateSpaces>.Instance.Creator (list);
							room.transform.position = Vector3.zero;
							MonoSingleton<CreateSpaces>.Instance.InitializeData();
							
							StartCoroutine(recoveryRoom());
							// Records whether the saved camera pose should be applied on the next
							// Roam switch.
							recordBol =SpaceData.Instance.SetCameraBol;
					}
					if (room != null) {
							room.SetActive (true);
					}
				
			}
		

			private bool recordBol;
			IEnumerator recoveryRoom()
			{
					// Restoration waits one frame after the room is built.
					yield return null;
					recoveryRoomTexture();
					StartCoroutine(recoveryRoomModel());
			}
			private void recoveryRoomTexture()
			{
					// Keys are scene object names; a name with no matching object is skipped.
					foreach (KeyValuePair<string,ProduceItemData> item in SpaceData.Instance.roomTexture) {
							GameObject target = GameObject.Find(item.Key);
						if(target!=null){
							MonoSingleton<CreateSpaces>.Instance.SetMaterial(target, item.Value);
						}
						
					}
			}
			IEnumerator recoveryRoomModel()
		{ 
			List<ProduceItemData> listPro = new List<ProduceItemData>();
			// Collects every saved model before placing any of them, so the total count is known
			// up front.
			foreach (string item in SpaceData.Instance.modelInRoom.Keys)
				{	
						listPro.Add(SpaceData.Instance.modelInRoom [item]);
				}
			List<ProduceItemData> decorations = new List<ProduceItemData>();
			modelNumder = listPro.Count;
			int tempNumder = 0;
			if(modelNumder>0)
			{
					MessageTool.Begin();
			}
			// Non-decorations are placed first, one per frame, and decorations are deferred to the
			// second loop. For example, three models with one decoration show "1/3" and "2/3"
			// here, then "3/3" in the loop below.
			foreach (ProduceItemData item in listPro)
			{
					ProduceItemData itemData = item;
					if(itemData!=null){
						if (itemData.produceType == ProduceTypeEnum.decoration.ToString()) {
									decorations.Add (itemData); 
							}else {
								   startRecord(itemData);
								tempNumder++;
									MessageTool.LastingRemind(tempNumder+"/"+modelNumder+"   正在加载中，请耐心等待......");
							}
					}
					yield return null;
			}
			for (int i = 0; i < decorations.Count; i++) {
				if(decorations[i]!= null)
				{
					startRecord(decorations[i]);		
				}
				tempNumder++;
					MessageTool.LastingRemind(tempNumder+"/"+modelNumder+"   正在加载中，请耐心等待......");	
				yield return null;
			}
			decorations = null;
			// The progress message is opened and closed only when there was at least one saved
			// model.
			if(modelNumder>0)
			{
					MessageTool.LastingRemind("加载完成");
					MessageTool.End(1f);
					
			}
	}
		private void startRecord(ProduceItemData itemData)
		{
				// Ceiling-tagged items go to the ceiling, wall-tagged items to the walls, and the
				// rest are placed as ordinary models.
				if (itemData.tag == SceneInfo.ceilingTag)
				{
					MonoSingleton<SceneManager>.Instance.AddCeilingModel(itemData);
				}
				else if(itemData.tag == SceneInfo.wallTag)
				{
					MonoSingleton<SceneManager>.Instance.AddWallModel(itemData);
				}
				else
				{
					MonoSingleton<SceneManager>.Instance.AddModel(itemData);
				}
				// Marks the restored item's position as not yet confirmed.
				itemData.surePosition = false;
		}
		//设置2d为默认状态   
			public void setDefaultLookType (string lookType = "2D")
			{
				// The row must be active before GameObject.Find can locate the button by name.
				SetGameobjectActive(true);
				// Dropping the reference makes the next createRoom build a fresh room from the
				// current points.
				destroyRoom();//先清除自己上次生成的场景
				GameObject go = GameObject.Find(lookType);
				
				if(go)
				{
					clickTypeSwitchButton(go);	
				}
				
				// Without an outline of three points there is no width and length to judge.
				if(SpaceData.Instance.Point3.Count < 3)
				{
					return;
				}
				//判断宽度和长度
				float h_1 = Vector3.Distance(SpaceData.Instance.Point3[0],SpaceData.Instance.Point3[1]);
				float h_2 = Vector3.Distance(SpaceData.Instance.Point3[1],SpaceData.Instance.Point3[2]);
				
				//有些版本保存的顺序不一样 所以加判断
				if(SpaceData.Instance.Point3[0].x == SpaceData.Instance.Point3[1].x)
				{
					float t =  h_1;
					h_1 = h_2;
					h_2 = t;
				}
				
			}

			public void destroyRoom ()
			{
				// Only clears the reference; the next createRoom with points then builds again.
				if (room != null) {
						room = null;
				}
			}
		
			//创建切换mainUIFace的按钮
			private GameObject CreateButtonTypeSwitchButton (string spriteName)
			{
				// Returns the base sprite at depth 0 with a hidden child overlay at depth 1, e.g.
				// "Roam" gets a "Roam_2" overlay renamed "select".
				GameObject first = createUISprite (spriteName, 0);
			
				//select 放在view的子集
				spriteName = spriteName + "_2";
				GameObject selectGo = createUISprite (spriteName, 1);
				
				selectGo.name ="select";
				selectGo.transform.parent = first.transform;
				selectGo.transform.localScale = Vector3.one;
				selectGo.SetActive(false);
				return first;
			}
	
			//创建节点
			private GameObject createUISprite (string spriteName, int depth)
			{		
				GameObject go = new GameObject (spriteName);
				UISprite uisprite = go.AddComponent<UISprite> ();
				uisprite.depth = depth;
				uisprite.atlas = uiAtlas;
				uisprite.spriteName = spriteName;
			
				UIButton uiButton = go.AddComponent<UIButton> ();
				uiButton.normalSprite =  spriteName;
				go.AddComponent<BoxCollider>();
				// The collider follows the sprite size, so each button's clickable area is 119 by
				// 70.
				uisprite.autoResizeBoxCollider = true;
				uisprite.width=119;
				uisprite.height=70;
					
				UIEventListener.Get (go).onClick = clickTypeSwitchButton;
				return go;
			}
			
			
			//reset摄像机位置 旋转 大小
			public void resetCamercal ()
			{
				// Puts the main camera back at local (0, 0, -10) with no rotation, in orthographic
				// mode.
				Camera.main.orthographic = true;
						Camera.main.transform.localPosition = new Vector3 (0, 0, -10);
						Camera.main.transform.localRotation = (Quaternion.Euler (0, 0, 0));
						CameraRoamStatus(true);
			}
			

			public void RemovCamera ()
			{
				
				// The next setLookType adds a new CameraRoam.
				if (cameraRoam != null) {
						Destroy(cameraRoam);
						cameraRoam = null;
				}
			}

			public void CameraRoamStatus (bool bol)
			{
				// Does nothing before the first switch has created CameraRoam.
				if ( cameraRoam != null) {
						cameraRoam.enabled = bol ;
				}
				
			}
			
			public void SetCameraMove(bool bol)
			{
				CameraRoamStatus(bol);
				CameraIsMove = bol;
			}
			
			void Update ()
			{
				// Decides roaming afresh on every left or right mouse press.
				if(Input.GetMouseButtonDown(0)||Input.GetMouseButtonDown(1))
				{
					RaycastHit raycastHit;//世界坐标
					if (UICamera.Raycast(Input.mousePosition, out raycastHit))
					{//如果检测到ui层级 不执行摄像机动作
							// Layer 5 is Unity's built-in UI layer; presses on it or on the
							// ceiling-UI tag stop the camera from moving while UI is used.
							if(raycastHit.collider.gameObject.layer == 5 || raycastHit.collider.gameObject.tag ==SceneInfo.ceilingUI)
							{
								CameraRoamStatus(false);
							}
							else
							{
								// Roaming comes back only when movement is allowed and pitchState
								// is off.
								if(CameraIsMove && !selectObject.pitchState)
								{
									CameraRoamStatus(true);
								}
							}
					}
					else
					{
						if(CameraIsMove && !selectObject.pitchState)
						{
							CameraRoamStatus(true);
						}
					}
				}
				
				
			}
			
			/// <summary>
			/// 默认进入2D状态
			/// </summary>
			public void SetBt()
			{
				// Needs the active "2D" button that Awake created.
				GameObject go = GameObject.Find("2D");
				if(go !=null)
				{
					clickTypeSwitchButton(go);	
				}
				else
				{
					
					print("切换视图出错，找不到2D按钮！！");
				}
				
			}
	}
}
