/*
 * Pans the main camera while the mouse is dragged and sets its orthographic size from the scroll
 * wheel. Start computes distanceR as the Room's distance from the world origin plus its distance
 * from this object, and that value bounds both the pan offsets and the zoom.
 */
using UnityEngine;

public class CameraMove:MonoBehaviour
{
	public float cameraMoveSpeed=0.2f;
    float moveDistance;
    float CamDistance;
    public float distanceR;
    GameObject room;
    public float moveDistanceX;
    public float moveDistanceY;
    private float distance;
    private float direcPos;
    public float disRo; 

    private float x;
    private float y;

    #region 视角改变
    void Start()
    {
        room = GameObject.Find("Room");
        moveDistance = Camera.main.orthographicSize;

        Vector3 origin = Vector3.zero;

        distanceR = Vector3.Distance(origin, room.transform.position);
        distance = Vector3.Distance(room.transform.position, this.transform.position);

        distanceR += distance;
    }
    #endregion
    #region 视角移动
    private void Update()
    {
        ViewZoom();
    }
    #endregion

    private void OnGUI()
    {
        if (Event.current.type == EventType.MouseDrag)
        {
            x = Input.GetAxis("Mouse X");
            y = Input.GetAxis("Mouse Y");

            moveDistanceX += Input.GetAxis("Mouse X") * 0.18f;
            moveDistanceY -= Input.GetAxis("Mouse Y") * 0.18f;

            // The bound is tested before the clamp below, so once the offset reaches distanceR,
            // say 10, further horizontal drags do nothing until a drag back lowers it below 10.
            if (Mathf.Abs(x) > Mathf.Abs(y) && Mathf.Abs(moveDistanceX) < distanceR)
            {
                Camera.main.transform.Translate(Vector3.left * x * cameraMoveSpeed);
            }

            moveDistanceX = Mathf.Clamp(moveDistanceX, -distanceR, distanceR);

            // Vertical offsets range from -distanceR to half of distanceR; in orthographic mode a
            // vertical drag also moves the camera up, outside these bounds.
            if (Mathf.Abs(x) < Mathf.Abs(y) && moveDistanceY > -distanceR && moveDistanceY < distanceR * 1 / 2f)
            {
                Camera.main.transform.Translate(Vector3.forward * -y * cameraMoveSpeed);
            }

            moveDistanceY = Mathf.Clamp(moveDistanceY, -distanceR, distanceR * 1 / 2f);

            if (Mathf.Abs(x) < Mathf.Abs(y) && Camera.main.orthographic)
            {
                Camera.main.transform.Translate(Vector3.up * -y * cameraMoveSpeed);
            }

        }
    }
    #region 白板视角控制
    void ViewZoom()
    {
        float ScrollWheelDis;
        ScrollWheelDis = Input.GetAxis("Mouse ScrollWheel");

        // A positive scroll shrinks the size and zooms in, e.g. 5 minus 0.1 gives 4.9; the size is
        // kept between 0.1 and distanceR.
        moveDistance -= ScrollWheelDis;
        if (ScrollWheelDis !=0)
        {           
            moveDistance=Mathf.Clamp(moveDistance,0.1f, distanceR);
            Camera.main.orthographicSize= moveDistance;
        }
    }
    #endregion
}
