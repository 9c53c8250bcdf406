/*
 * On start, shows a lasting startup message, then sends the version request.
 */
using UnityEngine;
using DevelopEngine;

public class CheckUpdates : MonoBehaviour {
    void Start() {
        MessageTool.Begin();
        MessageTool.LastingRemind("初始化程序中......");
        MonoSingleton<VersionInfo>.Instance.SendInfo();
    }
}
