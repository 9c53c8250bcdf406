/*
 * Tracks the single selected item and its function menu. A click released at the exact pixel where
 * it was pressed on a draggable collider selects the item, outlines it and plays the menu. A
 * double click, or a long press on iOS, selects the item and stops the menu tween 0.11 seconds
 * later. While an item is shown, a press outside UI, texture and drag colliders, or any scroll,
 * cancels the selection. Listeners learn of clicks, double clicks, cancels and deletes through the
 * events.
 */
using UnityEngine;
using System.Collections;
using CS.UI;
using CS.Data.Left;
using CS.CreateSpace.Space;
using DevelopEngine;

namespace CS.Drag
{
	public class SelectObject : MonoSingleton<SelectObject> 
	{
        public event Handler doubleClickMessage;
        public event Handler2 CancelMessage;
        public event Handler3 deleteMessage;
		public event Handler3 onClickMessage;
        private RaycastHit hit;
        private bool thisState=true;
        private bool isShow;
        private HighlightingEffect highlight;

        public FunctionMenu funMenu;
        /// <summary>
        /// Setting false cancels the current selection first and stops Update and OnGUI from
        /// acting.
        /// </summary>
        public bool ThisState
        {
            set
            {               
                if (value==false)
                {                 
                    Cancle();
                }
                thisState=value;
            }
        }
        /// <summary>
        /// Tag of the last press's hit while a selection is shown; a later move with the drag tag
        /// stops the menu and raises CancelMessage without clearing the selection.
        /// </summary>
        private string tag;        
        private Vector3 currPoint;

		public bool pitchState;
      
		private GameObject target;
        private GameObject boxCubu;
		private ProduceItemData data;
        public GameObject Target
        {
            get
            {
                return target;
            }            
        }

        public GameObject BoxCubu
        {
            get
            {
                return boxCubu;
            }            
        }

        public ProduceItemData Data
        {
            get
            {
                return data;
            }
        }       

        void Start()
        {
            // Added at run time to this object.
            highlight = this.gameObject.AddComponent<HighlightingEffect>();
            highlight._downsampleFactor = 1;

            // Both prefabs go under the shared UI root; only the menu tree is tagged as UI, so
            // presses on it do not cancel a selection.
            GameObject funObj = Resources.Load("BRATALIN/AnchorMenu") as GameObject;
            GameObject funCanObj = Resources.Load("BRATALIN/ZHSUIRoot") as GameObject;

            GameObject fun = NGUITools.AddChild(MonoSingleton<CommentData>.Instance.UIROOT, funObj);
            NGUITools.AddChild(MonoSingleton<CommentData>.Instance.UIROOT, funCanObj);
            TransformHelper.AddTagAll(SceneInfo.uiTag, fun);
            funMenu = fun.GetComponent<FunctionMenu>();           
        }
         
		void Update()
		{
            if (!thisState)
            {
                return;
            }
            if (isShow)
            {             
                if (InputTool.Down)
                {
                    if (UICamera.Raycast(Input.mousePosition, out hit))
                    {
                        tag=hit.collider.tag;
                        if (tag !=SceneInfo.uiTag 
                            && tag != SceneInfo.textureTag
                            && tag != SceneInfo.dragTag)
                        {
                            Cancle();
                        }
                    }
                    else
                    {
                        Cancle();
                    }
                }
                if (Input.GetAxis("Mouse ScrollWheel") != 0.0f)
                {
                    Cancle();
                }
                if (InputTool.Move && tag == SceneInfo.dragTag)
                {
                   funMenu.StopTween();

                    if (CancelMessage != null)
                    {
                        CancelMessage(); 
                    }
                }               
            }

            if (InputTool.Down)
            {
                // The press position is stored only when the ray hits something that isn't UI.
                if (UICamera.Raycast(Input.mousePosition, out hit)
                    && hit.collider.tag != SceneInfo.uiTag)
                {
                    currPoint = Input.mousePosition;
                }

            }
            // A release at the same pixel counts as a click; any drag in between changes the
            // position and skips the menu.
            if (InputTool.Up && currPoint == Input.mousePosition)
            {
                RightMeun();
            }

			if (MonoSingleton<MainController>.Instance.isIOS)
			{
				if (InputTool.LongPress) 
				{
					CenterMenu();
				}				
			}		

		}
        void OnGUI()
        {
            if (!thisState)
            {
                return;
            }
 
            Event eventCurrnt = Event.current;
            // A clickCount of 2 marks the second press of a double click.
            if (eventCurrnt.isMouse && eventCurrnt.type == EventType.MouseDown && eventCurrnt.clickCount ==2)
            {
                CenterMenu();
            }

        }
        private void RightMeun()
        {
            if (UICamera.Raycast(Input.mousePosition, out hit)&& hit.collider.tag == SceneInfo.dragTag)
            {
                GetTarget();

				if (onClickMessage != null)
				{
					onClickMessage(target);
				}

                funMenu.PlayTween();
                PitchOn();

            }
            return;       

        }
        private void CenterMenu()
        {
            if (UICamera.Raycast(Input.mousePosition, out hit)
                && hit.collider.tag == SceneInfo.dragTag)
            {
                GetTarget();

                if (doubleClickMessage != null)
                {
                    doubleClickMessage(target, Input.mousePosition);
                }

              StartCoroutine(StopPlay());

              PitchOn();
            }
            return;
        }

        private IEnumerator StopPlay()
        {
            yield return new WaitForSeconds(0.11f);
            funMenu.StopTween();
        }


        /// <summary>
        /// Relies on hit from the caller's raycast. The previous target loses its outline and, for
        /// a floor item, its box collider before the new target, its box child and its data are
        /// taken.
        /// </summary>
        private void GetTarget()
        {
            if (target != null)
            {
                CS.BRATALIN.Contours.Instance.No(target);
                // As Cancle does, the old floor item's box collider goes off with its selection.
                if (data.tag == SceneInfo.floorTag)
                {
                    boxCubu.GetComponent<MeshCollider>().enabled = false;
                }
            }
            target = TransformHelper.FindDataParent(hit.collider.gameObject);
            boxCubu = TransformHelper.FindChild(target.transform, SceneInfo.boxName).gameObject;
            data = target.GetComponent<CS.Data.ItemData>().data;
        }
		/// <summary>
		/// 打开选中轮廓
		/// </summary>
        public void PitchOn()
        {
            // Floor items keep their box collider on while selected.
            if (target == null)
            {
                return;
            }

            CS.BRATALIN.Contours.Instance.Yes(target);

            if (data.tag == SceneInfo.floorTag)
            {
                boxCubu.GetComponent<MeshCollider>().enabled = true;
            }           
            isShow = true;
            SelectModeDataDictionary.Instance.saveState = true;           
            pitchState = true;          
        }
		/// <summary>
		///取消选中 
		/// </summary>
        public void Cancle()
        {
            // data and boxCubu are kept; only target is cleared, so Target reads null afterwards.
            if (target == null)
            {
                return;
            }
            if (CancelMessage != null)
            {
                CancelMessage();
            }
            CS.BRATALIN.Contours.Instance.No(target);
            if (data.tag==SceneInfo.floorTag)
            {
                boxCubu.GetComponent<MeshCollider>().enabled=false;
            }
            funMenu.StopTween();                  
          
            pitchState = false;            
            isShow = false;
            target = null;
        }


        /// <summary>
        /// Listeners hear of the delete before the selection is cancelled.
        /// </summary>
        public void DeleteMessage(GameObject go)
        {
            if (deleteMessage != null)
            {
                deleteMessage(go);
            }
            Cancle();
        }
      

    }
}
