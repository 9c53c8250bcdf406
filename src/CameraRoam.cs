/*
 * Drives the main camera around a room in two modes: a perspective roam and an orthographic
 * top-down view. Awake reads speeds from ConfigData and sizes the starting pose and ortho size
 * from the room's pole distance. Update then handles mouse-wheel zoom and, through ControlPC, drag
 * rotation, panning and scaling from InputTool, while OnGUI pans the orthographic view on repaint.
 * fun recomputes the shared state that later frames use as limits: whether the camera is inside,
 * its distance to the room centre and where that centre lies relative to the view. position and
 * quaternion keep the last roam pose so that SetCamera3D can restore it.
 */
using UnityEngine;
using CS.Drag;
using DG.Tweening;
using CS.CreateSpace.Space;
using CS.Data.SpaceData;
using CS.BRATALIN.camera;
using DevelopEngine;

public class CameraRoam : MonoBehaviour
{
    public float moveSpeed;
    private float rotateSpeed;//旋转
    private float MoveSpeed2D;//2D平移速度
    private float rotationX;
    private float rotateSpeedIn = 2f;

    private Camera mainCamera;
    private GameObject room;
    public float camHeight; //3D相机Y轴坐标

    private float scrollSpeed = 5f; //滚轮速度
    private float rotateSpeedUp = 0.1f;
    public Vector3 position = Vector3.zero; //记录3D漫游相机位置
    public Quaternion quaternion = Quaternion.identity; //记录3D漫游相机旋转角度
    public float LookSpeed = 2f;//环绕中心视角速度
    public float fingerDir = 5f;//判断是否移动方向

    public float distanceR;//外部到中心的距离
    public float distanceC;//相机到中心的距离
    public float direcPos;//判断景点是否看到中心，大于0为看到中心
    public float leftPos;//判断景点是否看到中心的左侧还是右侧
    private SelectObject selectObject;
    public bool inRoom;//判断当前相机是否在房间内
    public float rotespeed = 0.6f;//旋转的灵敏度
    private float y;
    public float ScrollWheelDis;  //记录鼠标滚轮滚动的大小
    public bool isIOS;

    /// <summary>
    /// 鼠标滚轮镜头限制
    /// </summary>
    public bool litForward;
    /// <summary>
    /// True when the last vertical pan reached plus or minus height and the drag still points
    /// outward; it blocks the next vertical translate.
    /// </summary>
    private bool litUp;
    public bool litLR;
    private bool litIOS;
    /// <summary>
    /// Vertical pan limit, one fifth of the room height, applied above and below zero.
    /// </summary>
    private float height;
    private Vector3 lastPos;
    private Vector3 cunPos;
    private float cunDir;
    private float lastDir;

    private Vector3 lastmosPos; //鼠标上一个位置
    private bool move;//判断相机是否移动
    private bool scl;//判断相机是否缩放
    public float sclspeed;//相机缩放速度
    
    private Vector3 curPoint;//当前手指位置
    private Vector3 lastPoint;//上一个手指位置
    private Vector3 lastScePos;//缩放前相机位置

    private bool isLR;//判断左右是否已达最边缘
    private bool isScale;//判断是否缩放
    private float distanceSpeed;//移动速度
    private float sclspeed2D; //2D缩放速度(仰视图用)

    public float distance2D;
    /// <summary>
    /// 记录滚轮数值
    /// </summary>
    public float scro; 
    /// <summary>
    /// Blocks orthographic panning once the camera is past the fixed x and z bounds and the current
    /// offset still points outward.
    /// </summary>
    private bool lit;

    // Use this for initialization
    void Awake()
    {
        isIOS = false;
        isScale = true;
        sclspeed2D = ConfigData.instance.GetFloat("speed","sclspeed2D");
        // isIOS is set false just above, so the non-iOS keys are the ones read here and below.
        if (isIOS)
        {
            MoveSpeed2D = ConfigData.instance.GetFloat("speed", "MoveSpeed2DIOS");
        }else
        {
            MoveSpeed2D = ConfigData.instance.GetFloat("speed","MoveSpeed2D");
        }
        sclspeed = ConfigData.instance.GetFloat("speed", "sclspeed");
        distanceSpeed = ConfigData.instance.GetFloat("speed", "distanceSpeed");
        if (isIOS)
        {
            moveSpeed = ConfigData.instance.GetFloat("speed", "moveSpeedIOS");
        }
        else
        {
            moveSpeed = ConfigData.instance.GetFloat("speed", "moveSpeed");
        }
        rotateSpeed = ConfigData.instance.GetFloat("speed", "rotateSpeed");
        mainCamera = Camera.main;
        room = RoomInfo.instance.Root;
        // With no room root, Update and OnGUI also bail out, so the camera stays inert for the
        // whole life of the component.
        if (room == null)
        {
            return;
        }

        distanceR = RoomInfo.instance.PoleDistance;
        // Example: with PoleDistance 10 the camera starts at (0, camHeight, -7.4), and distance2D
        // becomes 7.5.
        position = new Vector3(0f, camHeight, -0.74f * distanceR); //初始化相机位置
        distance2D = 0.75f * distanceR;
        height = RoomInfo.instance.Higth * 1f / 5f;

        // Seeding the limit flags from the starting pose and the current input lets the first
        // frames respect the bounds before any move recomputes them.
        litUp = (transform.position.y < -height && InputTool.Yoffset > 0) || (transform.position.y > height && InputTool.Yoffset < 0);
        lit = (transform.position.z > 2f && InputTool.Yoffset < 0) || (transform.position.z < -2f && InputTool.Yoffset > 0) || (transform.position.x > 0.75f && InputTool.Xoffset < 0) || (transform.position.x < -3.50f && InputTool.Xoffset > 0);
        selectObject = Camera.main.GetComponent<SelectObject>();

        isLR = (leftPos > 0.74457f * distanceR && InputTool.Xoffset > 0) || (leftPos < -0.74457f * distanceR && InputTool.Xoffset < 0);
        litIOS = distanceC > 1.5F * distanceR && InputTool.ScaleValue < 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (room == null)
        {
            return;
        }
        if (!isIOS)
        {
            Zoom();//手机画面缩放
        }
        ControlPC();//手机画面旋转
    }
    public int timeFrame = 3;//策划需求，进入房间时延迟3帧还原
    private bool isRecover;//判断是否进入房间
    private void OnGUI()
    {
        // OnGUI can run several times per frame, so acting only on Repaint keeps the pan to one
        // step per frame.
        if (Event.current.type == EventType.Repaint && room != null)
        {
            if (Camera.main.orthographic == true)
            {
                if (InputTool.Move && !selectObject.pitchState)
                {
                    // Only the dominant axis moves: the larger of the absolute Xoffset and Yoffset
                    // picks a vertical or a horizontal pan, and equal offsets move nothing.
                    if (Mathf.Abs(InputTool.Xoffset) < Mathf.Abs(InputTool.Yoffset) && InputTool.Yoffset != 0 && !lit)
                    {
                        Camera.main.transform.Translate(Vector3.up * -InputTool.Yoffset * MoveSpeed2D);
                    }
                    else if (Mathf.Abs(InputTool.Xoffset) > Mathf.Abs(InputTool.Yoffset) && InputTool.Xoffset != 0 && !lit)
                    {
                        Camera.main.transform.Translate(Vector3.left * InputTool.Xoffset * MoveSpeed2D);
                    }
                    //第二种方式设置移动范围
                    lit = (transform.position.z > 2f && InputTool.Yoffset < 0) || (transform.position.z < -2f && InputTool.Yoffset > 0) || (transform.position.x > 0.75f && InputTool.Xoffset < 0) || (transform.position.x < -3.50f && InputTool.Xoffset > 0);
                }
            }
        }
    }
    void ControlPC()
    {
        if (Camera.main.orthographic == false)
        {
            if (InputTool.Move)
            {
                if (selectObject.pitchState)//射线拾取，不旋转视角
                {
                    return;
                }
                // Inside the room the camera turns in place about its own y axis; outside, it
                // orbits the room centre.
                if (inRoom)
                {
                    y = y - InputTool.Yoffset;
                    rotationX = transform.localEulerAngles.y + InputTool.XDisOffset * rotateSpeed;
                    transform.localEulerAngles = new Vector3(0, rotationX, 0);
                    if (Mathf.Abs(InputTool.Xoffset) > 0.6f)
                    {
                        MonoSingleton<UIController>.Instance.HideUI();
                    }
                    quaternion = transform.rotation;
                }
                else
                {
                    // Stops running tweens, such as the DOLookAt started by LookAtRoom, so they
                    // don't pull against the orbit.
                    transform.DOKill();
                    if (Mathf.Abs(InputTool.Xoffset) > Mathf.Abs(InputTool.Yoffset))
                    {
                        Rotate(InputTool.XDisOffset * rotateSpeed);
                        // Refreshes inRoom, distanceC and leftPos from the new pose, so the next
                        // frame's limits and the wall state follow the orbit.
                        fun();
                        quaternion = transform.rotation;
                    }

                    if (Mathf.Abs(InputTool.Xoffset) > 0.6f)
                    {
                        MonoSingleton<UIController>.Instance.HideUI();
                    }
                }
            }
            if (InputTool.threeMove)//平移
            {
                isScale = false;

                if (Mathf.Abs(InputTool.Xoffset) < Mathf.Abs(InputTool.Yoffset) && !litUp)
                {
                    transform.Translate(-Vector3.up * InputTool.Yoffset * moveSpeed);
                }
                // Example: with height 0.6, a camera at y 0.6 dragged with negative Yoffset (which
                // moves it up) is blocked on the next frame, while a positive Yoffset still moves
                // it back down.
                litUp = (transform.position.y <= -height && InputTool.Yoffset > 0) || (transform.position.y >= height && InputTool.Yoffset < 0);
                if (Mathf.Abs(InputTool.Xoffset) > Mathf.Abs(InputTool.Yoffset) && !isLR)
                {
                    transform.Translate(Vector3.left * InputTool.XDisOffset * distanceSpeed);
                    fun();
                }

                isScale = true;
                // leftPos is the sideways offset of the centre from the view; past 0.75 times
                // distanceR in the drag direction, the next sideways pan is blocked. Awake seeds
                // the same test with 0.74457.
                isLR = (leftPos > 0.75f * distanceR && InputTool.Xoffset > 0) || (leftPos < -0.75f * distanceR && InputTool.Xoffset < 0);
                // Each pan step stores the new pose in SpaceData.
                SpaceData.Instance.SetCameraInfor(transform.position, transform.localEulerAngles);
            }

            if (isScale)
            {
                RoomScale(InputTool.ScaleValue);
            }
        }
        else//仰视图
        {
            RoomScale2D();
        }
    }
    /// <summary>
    /// 相机缩放
    /// </summary>
    /// <param name="offset"></param>
    public void RoomScale(float offset)
    {
        // When blocked, the translate is skipped, but the flag is still recomputed from this
        // offset. A positive offset therefore releases it for the next call. Example: with
        // distanceR 10, zooming out stops once distanceC passes 15.
        if (!litIOS)
        {
            transform.Translate(Vector3.forward * offset * sclspeed);
        }

        if (offset != 0)
        {
            litIOS = distanceC > 1.5F * distanceR && offset < 0;
            fun();
            if (!inRoom)
            {
                LookAtRoom(0.5f);
            }
        }
    }

    /// <summary>
    /// 仰视视图缩放
    /// </summary>
    public void RoomScale2D()
    {
        // A positive ScaleValue shrinks the orthographic size, which zooms in; the result is
        // clamped between 0.1 and the pole distance.
        distance2D -= InputTool.ScaleValue * sclspeed2D;
        distance2D = Mathf.Clamp(distance2D, 0.1f, RoomInfo.instance.PoleDistance);
        Camera.main.orthographicSize = distance2D;
    }
    /// <summary>
    /// 鼠标缩放
    /// </summary>
    private void Zoom()
    {
        if (Camera.main.orthographic)
        {
            // distance2D follows the wheel even while the pointer is over UI, but the camera size
            // only changes when the pointer is off the UI.
            distance2D -= Input.GetAxis("Mouse ScrollWheel");
            distance2D = Mathf.Clamp(distance2D, 0.1f, distanceR);
            if (Input.GetAxis("Mouse ScrollWheel") != 0 && !IsOverUI.IsMouseOverUI())
            {
                Camera.main.orthographicSize = distance2D;
            }
        }
        if (Camera.main.orthographic == false)
        {
            scro = Input.GetAxis("Mouse ScrollWheel");
            if (scro != 0 && !IsOverUI.IsMouseOverUI())
            {
                // Refreshed only on a wheel tick off the UI, so litForward keeps its last value
                // across idle frames.
                litForward = distanceC > 1.5F * distanceR && scro < 0;
            }

            if (!litForward)
            {
                transform.Translate(Vector3.forward * Input.GetAxis("Mouse ScrollWheel") * scrollSpeed, Space.Self);
                if (scro != 0)
                {
                    fun();
                    if (!inRoom)
                    {
                        LookAtRoom(0.5f);
                    }
                }
                //记录Move之后的位置
                position = transform.position;
            }
        }
    }

    //相机看向房间中心
    void LookAtRoom(float time)
    {
        // direcPos is the dot product of camera forward and the vector to the centre; a negative
        // value means the centre is behind the camera, and only then does it turn. It looks at the
        // centre raised to the camera's local height, with LookSpeed as the tween duration, and
        // Invoke runs fun by name after time seconds.
        if (direcPos < 0)
        {
            mainCamera.transform.DOLookAt(room.transform.position + new Vector3(0, transform.localPosition.y, 0), LookSpeed);
            Invoke("fun", time);
        }
    }
    /// <summary>
    /// 切换成2D相机
    /// </summary>
    public void SetOrthographic()
    {
        Camera.main.orthographic = true;
        // The ortho size 0.75 times distanceR matches the distance2D value that Awake sets.
        Camera.main.orthographicSize = 0.75f * distanceR;
        Camera.main.transform.position = new Vector3(-0.16265f * distanceR, 5f * distanceR, -0.04202f * distanceR);
        Camera.main.transform.localRotation = Quaternion.Euler(90, 0, 0);
        CreateSpaces.Instance.SetCeilingShow(false);
    }

    /// <summary>
    /// 切换到3D相机
    /// </summary>
    public void Set3D()
    {
        Camera.main.orthographic = false;
        // Uses the same start pose as Awake, not the saved roam pose; SetCamera3D restores the
        // saved pose instead.
        transform.position = new Vector3(0f, camHeight, -0.74f * distanceR);
        transform.rotation = Quaternion.identity;
        SeeWall.Instance.See();
        CreateSpaces.Instance.SetCeilingShow(true);
    }

    void fun()
    {
        // inRoom is true when SpaceOutside reports that the camera point is not outside the space.
        inRoom = !CreateSpaces.Instance.SpaceOutside(mainCamera.transform.position);

        distanceC = Vector3.Distance(mainCamera.transform.position, room.transform.position);
        direcPos = Vector3.Dot(mainCamera.transform.forward, room.transform.position - mainCamera.transform.position);
        // The sign of the cross product's y says on which side of the view direction the centre
        // lies; isLR reads it as a pan limit.
        leftPos = Vector3.Cross(mainCamera.transform.forward, room.transform.position - mainCamera.transform.position).y;
        // Throttles the wall update to one frame in timeFrame; with 3, it runs on frames 3, 6, 9
        // and so on.
        if (Time.frameCount % timeFrame == 0)
        {
            // Outside, See runs and isRecover is set; Recover runs once, on the first throttled
            // frame back inside, and clearing isRecover stops repeats.
            if (!inRoom)
            {
                SeeWall.Instance.See();
                isRecover = true;
               
            }
            else if (inRoom && isRecover)
            {
                SeeWall.Instance.Recover();
                isRecover = false;
            }
        }
    }

    /// <summary>
    /// 恢复3D漫游的相机位置
    /// </summary>
    public void SetCamera3D()
    {
        Camera.main.orthographic = false;
        // Restores the pose saved by Zoom, ControlPC or RecoveryCamera, then fun refreshes inRoom
        // and the wall state for it.
        transform.position = position;
        transform.rotation = quaternion;
        fun();
        CreateSpaces.Instance.SetCeilingShow(true);
    }

    /// <summary>
    /// 保存录制的信息
    /// </summary>
    /// <param name="rePosition"></param>
    /// <param name="reRotation"></param>
    public void RecoveryCamera(Vector3 rePosition, Vector3 reRotation)
    {
        // Only stores the pose; it takes effect at the next SetCamera3D call.
        position = rePosition;
        quaternion = Quaternion.Euler(reRotation);
    }
    /// <summary>
    /// 相机环绕旋转
    /// </summary>
    /// <param name="speed">旋转速度</param>
    void Rotate(float speed)
    {
        // Orbits the room centre about the world up axis, so the height is kept and the camera's
        // facing turns with the orbit.
        transform.RotateAround(room.transform.position, Vector3.up, speed);
    }
}
