/*
 * Each frame, checks the hovered UI object and leaves multi-select mode on the sibling
 * ButtonManger when that object lies outside the batch menu.
 */
using UnityEngine;
using CS.UI.Right.LookType;

public class GlobalButtonManger : MonoBehaviour
{
    private ButtonManger button;
    // Use this for initialization
    void Awake()
    {
        button = transform.GetComponent<ButtonManger>();
    }
	
	// Update is called once per frame
	void Update () 
    {
        // && binds tighter than ||, so in Roam view this check runs every frame, even without a
        // click.
        if (Input.GetMouseButtonDown(0) && IsOverUI.IsMouseOverUI() ||
            LookTypeSwitch.Instance.CurrentLookType == "Roam")//修正part非批量操作下按部件按钮显示所有批量部件菜单
        {
            if (button.isMul)
            {
                if (IsOverUI.hoverobject != null && IsOverUI.hoverobject.name != "Multiple" && !(IsOverUI.hoverobject.transform.parent.parent.name.Contains("BatchRightMenu")) && !IsOverUI.hoverobject.name.Contains("Clone"))
                {
                    button.CancelMul();
                }
                else if (IsOverUI.hoverobject != null && IsOverUI.hoverobject.transform.parent.parent.name.Contains("BatchRightMenu"))
                {
                    // Hovering inside the batch menu turns this component off, so its Update stops
                    // running.
                    enabled = false;
                }
            }
        }
	}
}
