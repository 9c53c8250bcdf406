/*
 * Fixes the main camera's aspect ratio at 1.78 on startup.
 */
using UnityEngine;
/// <summary>
/// 分辨率设置组件
/// </summary>
public class Resolution : MonoBehaviour
{
    public Camera mainCamera;
    void Start()
    {
        mainCamera = Camera.main;
        mainCamera.aspect = 1.78f;
    }
}
