/*
 * Rote orbits the main camera about the world up axis around the selected part's parent object, at
 * speed degrees per second. It does so only while the mouse is still and the camera is within 4
 * units; the last distance and mouse axes stay in the public fields.
 */
using UnityEngine;
using DevelopEngine;

public class RotateAround : MonoSingleton<RotateAround> {
    #region 参数区

    float x;
    float y;

    public float clickX;
    public float clickY;

    public float disProduct;
    //为了平缓的旋转，对旋转的速度设置一个值
    public float sensitivityX = 4;

    #endregion
    #region 方法区

    /// <summary>
    /// OnUI的旋转方法
    /// </summary>
    /// <param name="speed"></param>
    public void Rote(float speed)
    {
        if (SelectPart.Instance.objPar == null)
        {
            return;
        }
        disProduct = Vector3.Distance(Camera.main.transform.position, SelectPart.Instance.objPar.transform.position);
        clickX = Input.GetAxis("Mouse X");
        clickY = Input.GetAxis("Mouse Y");
        // The sum is zero when the mouse is still, but also when the axes cancel, e.g. 0.5 and
        // -0.5.
        if (clickX + clickY == 0 && disProduct < 4)
        {
            if (SelectPart.Instance.objPar == null)
            {
                return;
            }
            Camera.main.transform.RotateAround(SelectPart.Instance.objPar.transform.position, Vector3.up, speed * Time.deltaTime);
        }
    }
    #endregion
}
