/*
 * Shows the frame rate as a two-decimal label, averaged over windows of at least updateInterval
 * seconds of real time.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    /// <summary>更新的间隔时间</summary>
    public float updateInterval = 0.5F;

    private double lastInterval;
    private int frames;
    private float fps;


    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    private void OnGUI()
    {
        GUILayout.Label(" " + fps.ToString("f2")); // 绘制Label, 指定格式样式f2
    }

    // Update is called once per frame
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Frames divided by elapsed seconds: 30 frames in 0.5 s gives 60. The label shows 0
            // until the first window ends.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
