/*
 * Applies the last entry of Screen.resolutions as a full-screen resolution at startup, then
 * switches straight to windowed mode.
 */
using UnityEngine;


namespace Cs.Scene
{
    public class fullscreen : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            UnityEngine.Resolution[] resolutions = Screen.resolutions;
            Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);//跟随屏幕分辨率的变化而设置分辨率
            Screen.fullScreen = false; //设置为窗口模式
        }

    }
}
