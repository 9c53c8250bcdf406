/*
 * Merges touch and mouse input into per-frame queries: most checks look at the first touch's phase
 * and otherwise fall back to the matching mouse button or axis. Several methods keep state between
 * calls, so they are meant to be polled once per frame: DisOffsetX and DisOffsetY remember the
 * last pointer position, ScaleValue the last finger distance, and MouseClick and MouseLongPress
 * both write currentTime. Inint clears the drag state, and MouseMove and MouseTwoMove call it on
 * release so the next drag starts from zero.
 */
using UnityEngine;

public class InputManager
{
    /// <summary>
    /// Seconds a press must be held before MouseLongPress reports it.
    /// </summary>
    private float pressTime = 0.4f;
    private float lastDis;
    private float nextDis;
    private float MoveDis;
    private float offsetValue = 0.3f;
    /// <summary>
    /// Deadline shared by MouseClick and MouseLongPress; whichever of them runs later on the press
    /// frame decides its value.
    /// </summary>
    private float currentTime;
    private Vector3 ClickPosition;
    private Vector3 longPressPosition;
    private Vector3 xpoint;
    private Vector3 ypoint;
    private bool bol;

    /// <summary>
    /// 获取鼠标左键按下状态
    /// </summary>
    /// <returns></returns>
    public bool MouseDown()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            return true;
        }
        else
            return Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// 获取鼠标左键弹起状态
    /// </summary>
    /// <returns></returns>
    public bool MouseUp()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            return true;
        }
        else
            return Input.GetMouseButtonUp(0);
    }

    /// <summary>
    /// 获取鼠标右键弹起状态
    /// </summary>
    /// <returns></returns>
    public bool MouseUpRight()
    {
        // On touch this gives the same result as MouseUp; only the mouse path looks at the right
        // button.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            return true;
        }
        else
            return Input.GetMouseButtonUp(1);
    }

    /// <summary>
    /// 获取鼠标左键持续按下
    /// </summary>
    /// <returns></returns>
    public bool MouseDownContinue()
    {
        // Requires exactly one touch that is not moving; a moving finger falls through to
        // GetMouseButton(0).
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Stationary)
        {
            return true;
        }
        else
            return Input.GetMouseButton(0);
    }

    /// <summary>
    /// 鼠标当前状态是否移动
    /// </summary>
    /// <returns></returns>
    public bool MouseMove()
    {
        if (MouseUp())
        {
            Inint();
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                return true;
            }
        }

        // The mouse path counts only while no touches exist and the pointer actually moved this
        // frame.
        return (Input.GetMouseButton(0) && Input.touchCount == 0)
            && (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0);
    }

    /// <summary>
    /// 鼠标归一化偏移X轴
    /// </summary>
    /// <returns></returns>
    public float OffsetX()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Touch delta is in pixels and is divided by 120, so a 60-pixel move gives 0.5.
                return Input.GetTouch(0).deltaPosition.x / 120;
            }
        }
        return Input.GetAxis("Mouse X");
    }
    /// <summary>
    /// 鼠标归一化偏移Y轴
    /// </summary>
    /// <returns></returns>
    public float OffsetY()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                return Input.GetTouch(0).deltaPosition.y / 120;
            }
        }
        return Input.GetAxis("Mouse Y");
    }
    private Vector3? lastPx;
    private Vector3 nextPx;
    private Vector3 px;
    private Vector3? lastPy;
    private Vector3 nextPy;
    private Vector3 py;
    private float xDis;
    private float yDis;
    /// <summary>
    /// X轴拖拽距离
    /// </summary>
    /// <returns></returns>
    public float DisOffsetX()
    {
        // The first call after a reset only stores the position and returns 0; later calls return
        // the signed pixel change since the previous call.
        if (lastPx == null)
        {
            lastPx = Vector3.right * Input.mousePosition.x;
        }
        else
        {
            nextPx = Vector3.right * Input.mousePosition.x;
            px = nextPx - lastPx.Value;
            xDis = px.magnitude;

            // magnitude drops the sign, so a leftward move is negated: x going from 100 to 70
            // gives magnitude 30, dot 30 > 0, result -30.
            if (Vector3.Dot(px, Vector3.left) > 0)
            {
                xDis *= -1;
            }
            lastPx = nextPx;
            return xDis;
        }
        return 0;
    }
    /// <summary>
    /// Y轴拖拽距离
    /// </summary>
    /// <returns></returns>
    public float DisOffsetY()
    {
        // Same scheme as DisOffsetX along y, with downward moves negative.
        if (lastPy == null)
        {
            lastPy = Vector3.up * Input.mousePosition.y;
        }
        else
        {
            nextPy = Vector3.up * Input.mousePosition.y;
            py = nextPy - lastPy.Value;
            yDis = py.magnitude;

            if (Vector3.Dot(py, Vector3.down) > 0)
            {
                yDis *= -1;
            }
            lastPy = nextPy;
            return yDis;
        }
        return 0;
    }

    /// <summary>
    /// 鼠标双指缩放值
    /// </summary>
    /// <returns></returns>
    public float ScaleValue()
    {
        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
            {
                // A finger starting this frame sets the baseline distance, so the first Moved
                // frame measures from it.
                lastDis = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                nextDis = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // Positive when the fingers spread, negative when they pinch: going from 200 to
                // 230 pixels returns 30, and 230 becomes the new baseline.
                MoveDis = nextDis - lastDis;
                lastDis = nextDis;
                return MoveDis;
            }
        }
        return 0;
    }

    /// <summary>
    /// 鼠标射线扫出点击
    /// </summary>
    /// <returns></returns>
    public bool MouseClick()
    {
        if(MouseDown())
        {
            // A click must be released within 0.2 seconds of the press.
            currentTime = Time.time + 0.2f;
            ClickPosition = Input.mousePosition;
        }
        if(MouseUp())
        {
            // The release must also be less than half a pixel from where the press started.
            return (currentTime > Time.time) && (ClickPosition - Input.mousePosition).magnitude < 0.5f;
        }
        return false;
    }
    /// <summary>
    /// 鼠标长按
    /// </summary>
    /// <returns></returns>
    public bool MouseLongPress()
    {
        // A right-button press with no touches counts at once as a long press.
        if(Input.GetMouseButtonDown(1) && Input.touchCount == 0)
        {
            return true;
        }
        if (MouseDown())
        {
            currentTime = Time.time + pressTime;
            longPressPosition = Input.mousePosition;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                // The touch branch also measures from Input.mousePosition, not from the touch
                // position.
                if ((longPressPosition - Input.mousePosition).magnitude < 10 && Time.time > currentTime)
                {
                    // Zeroing the start point makes later frames fail the 10-pixel test unless the
                    // pointer is near the screen origin, so one hold reports once.
                    longPressPosition = Vector3.zero;
                    return true;
                }
            }
        }
        if (Input.GetMouseButton(0))
        {
            Debug.Log((longPressPosition - Input.mousePosition).magnitude);
            if ((longPressPosition - Input.mousePosition).magnitude < 10 && Time.time > currentTime)
            {
                longPressPosition = Vector3.zero;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 触点模拟鼠标右键拖动
    /// </summary>
    /// <returns></returns>
    public bool MouseTwoMove()
    {
        if (Input.GetMouseButtonUp(1)|| MouseUp())
        {
            Inint();
        }

        // The touch path needs three or more touches with the first one moving.
        if (Input.touchCount > 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                return true;
            }
        }

        return (Input.GetMouseButton(1) && Input.touchCount == 0)
            && (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0);
    }

    /// <summary>
    /// lastPx ends null in every case, because the guard passes whenever either stored point is
    /// set; the next DisOffsetX or DisOffsetY call then starts fresh.
    /// </summary>
    public void Inint()
    {
        if (lastPx != null || lastPy != null)
        {
            lastPx = null;
        }
        xDis = 0;
        yDis = 0;
        lastPy = null;
    }
}
