/*
 * Pans in response to mouse movement on each repaint. A mostly horizontal movement moves this
 * object sideways by the Mouse X axis, and a mostly vertical one moves the main camera by half the
 * Mouse Y axis. Zoom clamps a stored size to the pole distance and applies it to the main camera
 * while the pointer is off the UI.
 */
using UnityEngine;
using CS.CreateSpace.Space;

public class PlaneMove : MonoBehaviour
{
    #region 方法参数区

    float x;
    float y;
    float speed = 0.5f;
    float distance2D;

    #endregion

    #region 系统方法

    void Awake()
    {
        // Input may not be read while the object is built, so the wheel is read here.
        distance2D = Input.GetAxis("Mouse ScrollWheel") * 20;
    }

    void OnGUI()
    {
        if (Event.current.type == EventType.Repaint)
        {
            x = Input.GetAxis("Mouse X");
            y = Input.GetAxis("Mouse Y");
            // Equal axes, including no movement at all, move nothing.
            if (Mathf.Abs(x) > Mathf.Abs(y))  //轴分量绝对值大于竖轴则执行左右平移运动
            {
                transform.Translate(Vector3.left * x);
            }
            if (Mathf.Abs(x) < Mathf.Abs(y))
                Camera.main.transform.Translate(Vector3.up * -y * speed);
        }
    }
    //设置2D相机可缩放范围
    void Zoom()
    {
        if (IsOverUI.IsMouseOverUI() == false)//当鼠标未经过UI界面时才会生效，否则两个界面会同时产生缩放效果
        {
            // distance2D is only set in Awake, so this applies that value clamped to between 0.1
            // and PoleDistance.
            distance2D = Mathf.Clamp(distance2D, 0.1f, RoomInfo.instance.PoleDistance);//设置2D相机可缩放范围
            Camera.main.orthographicSize = distance2D;
        }
    }
    #endregion
}
