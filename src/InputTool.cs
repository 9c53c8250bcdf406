using UnityEngine;

/// <summary>
/// These are static shortcuts to one shared InputManager. Click, LongPress, Move, threeMove,
/// ScaleValue and the DisOffset getters change state each time they are read, so read each one once
/// per frame.
/// </summary>
public class InputTool {
    public static InputManager input = new InputManager();

    /// <summary>
    /// 鼠标左键按下
    /// </summary>
    /// <returns></returns>
    public static bool Down
    {
        get
        {
            return input.MouseDown();
        }
    }

    public static bool Button
    {
        get
        {
            return input.MouseDownContinue();
        }
    }

    /// <summary>
    /// 鼠标左键弹起
    /// </summary>
    /// <returns></returns>
    public static bool Up
    {
        get
        {
            return input.MouseUp();
        }
    }

    /// <summary>
    /// 鼠标左键移动 
    /// </summary>
    /// <returns></returns>
    public static bool Move
    {
        get
        {
            return input.MouseMove();
        }
    }
    /// <summary>
    /// 鼠标左键横向拖拽速率
    /// </summary>
    /// <returns></returns>
    public static float Xoffset
    {
        get
        {
            return input.OffsetX();
        }
    }
    /// <summary>
    /// 鼠标左键竖向拖拽速率
    /// </summary>
    /// <returns></returns>
    public static float Yoffset
    {
        get
        {
            return input.OffsetY();
        }
    }

    /// <summary>
    /// 鼠标左键横向拖拽距离
    /// </summary>
    /// <returns></returns>
    public static float XDisOffset
    {
        // This returns the signed pixel change since the previous read, and 0 on the first read
        // after a release.
        get
        {
            return input.DisOffsetX();
        }
    }
    /// <summary>
    /// 鼠标左键竖向拖拽距离
    /// </summary>
    /// <returns></returns>
    public static float YDisOffset
    {
        get
        {
            return input.DisOffsetY();
        }
    }
    /// <summary>
    /// 鼠标双指缩放值
    /// </summary>
    /// <returns></returns>
    public static float ScaleValue
    {
        get
        {
            return input.ScaleValue();
        }
    }
    /// <summary>
    /// 鼠标射线扫出点击
    /// </summary>
    /// <returns></returns>
    public static bool Click
    {
        get
        {
            return input.MouseClick();
        }
    }
    /// <summary>
    /// 鼠标长按
    /// </summary>
    /// <returns></returns>
    public static bool LongPress
    {
        get
        {
            return input.MouseLongPress();
        }
    }
    /// <summary>
    /// 触点模拟鼠标右键拖动
    /// </summary>
    /// <returns></returns>
    public static bool threeMove
    {
        get
        {
            return input.MouseTwoMove();
        }
    }
    /// <summary>
    /// 抬起右键
    /// </summary>
    /// <returns></returns>
    public static bool mouseUp
    {
        get
        {
            return input.MouseUpRight();
        }
    }
}
