/*
 * Slides the "Left" panel in and out with a TweenPosition and shows a ShowButton that brings it
 * back. HideUI lazily creates the button from a prefab, and the button's click calls ShowUI.
 * mainRoot and left come from MainController's root in Awake.
 */
using UnityEngine;
using DevelopEngine;


public class UIController : MonoSingleton<UIController>
{
		private GameObject mainRoot;

		public GameObject showButton;

		private Transform AnchorLeft;

		private Transform left;

		void Awake ()
		{
				mainRoot = MonoSingleton<MainController>.Instance.uiMainRoot;
				left = TransformHelper.FindChild (mainRoot.transform, "Left");
		}
	
	public void ShowUI ()
	{
		// Needs a TweenPosition, which only HideUI adds, so ShowUI before any HideUI leaves the
		// panel as it is.
		if (mainRoot != null  &&left  && left.GetComponent<TweenPosition> () != null) {

			left.gameObject.SetActive (true);
			left.GetComponent<TweenPosition>().duration = 0.5f;
			// Reverse play moves the panel back toward the tween's "from" end over 0.5 seconds.
			left.GetComponent<TweenPosition> ().PlayReverse ();
		}
		if (showButton != null) {
			showButton.SetActive (false);
		}
	}
	
	public void HideUI ()
	{
		if (mainRoot != null) {
			// When the tween is missing, it is only added with its endpoints; the timed play and
			// the Hide call run only on a call where the tween already exists.
			if (left.gameObject.GetComponent<TweenPosition> () == null) {
				left.gameObject.AddComponent<TweenPosition> ();
				left.gameObject.GetComponent<TweenPosition> ().from = new Vector3 (1022, 77, 0);
				left.gameObject.GetComponent<TweenPosition> ().to = new Vector3 (562, 77, 0);
			}	else {
				left.GetComponent<TweenPosition>().duration = 1.0f;
				left.GetComponent<TweenPosition> ().Play (true);
				// The panel is deactivated after 0.7 seconds, before the 1-second tween has
				// finished.
				Invoke ("Hide", 0.7f);
			}		
		}
		CreateBt ();
		if (showButton) {
			showButton.SetActive (true);
		} else {
			Debug.Log ("请查看有没有UIPref 有没有宇之间ShowButton ");
		}
		
		if (showButton == null) {
			return;
		}
		if (showButton.GetComponent<UIAnchor> () != null) {
			showButton.GetComponent<UIAnchor> ().enabled = true;
		}
	}
	
	private void Hide ()
	{
		left.gameObject.SetActive (false);//动画完毕隐藏
	}

	/// <summary>
	/// 创建设置显示的按钮
	/// </summary>
	private	void CreateBt ()
		{
				// Falls back to the scene's "MainRoot" when no root was set.
				if (!mainRoot) {
						mainRoot = GameObject.Find ("MainRoot");
				}
				// At most one ShowButton is created; later calls reuse it.
				if (showButton != null) {
						return;
				}
				GameObject prefab = Resources.Load ("UIPref/ShowButton") as GameObject;//显示控件
				if (prefab != null) {
						showButton = Instantiate (prefab, Vector3.zero, Quaternion.identity);
						showButton.transform.parent = mainRoot.transform;
						showButton.transform.localScale = Vector3.one;
						GameObject go = showButton.transform.FindChild ("Button").gameObject;
						if (go != null) {
								UIEventListener.Get (go).onClick = ClickShowUI;
						}
				}
		}
		
		private	void ClickShowUI (GameObject go)
		{
				ShowUI ();
		}
		
}
