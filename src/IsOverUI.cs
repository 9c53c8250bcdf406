/*
 * Reports whether the mouse is over an NGUI object on the UI layer.
 */
using UnityEngine;

public class IsOverUI {
    public static GameObject hoverobject;//鼠标悬停物体  
    /// <summary>
    /// 鼠标悬停状态的检查
    /// </summary>
    /// <returns></returns>
    public static bool IsMouseOverUI() {
        Vector3 mousePoint = Input.mousePosition;
        // UICamera.Raycast writes its hit into UICamera.lastHit, and the hit object is kept in the
        // shared static hoverobject.
        hoverobject = UICamera.Raycast(mousePoint, out UICamera.lastHit) ? UICamera.lastHit.collider.gameObject : null;
        //如果鼠标悬停的物体有NGUI组件 并且所在层是UI层  
        if (hoverobject != null && hoverobject.layer == 5) {
            return true;
        }
        return false;
    }
}
