/*
 * Appends text lines to a log file through one lazily created shared instance. CreateFile uses the
 * StreamingAssets folder and "Log.txt" when no path or name is given. It creates the file on the
 * first write and appends to it afterwards.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 记录报错
/// </summary>
public class ErrorDisplay  {
    private static ErrorDisplay instance;
    public ErrorDisplay() { }
    public static ErrorDisplay Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ErrorDisplay();
            }
            return instance;
        }
    }

    /// <summary>
    /// 输出信息
    /// </summary>
    /// <param name="info"></param>
    /// <param name="path"></param>
    /// <param name="name"></param>
    public void CreateFile(string info, string path ="", string name = "Log.txt")
    {
        // Only an empty string selects the default folder; any other value is used as given.
        if (path == string.Empty)
        {
            path = Application.streamingAssetsPath;
        }
        // Folder and name are joined with "//", so the folder "C:/Data" gives "C:/Data//Log.txt".
        FileInfo file = new FileInfo(path + "//" + name);
        StreamWriter sw;
        if (!file.Exists)
        {
            sw = file.CreateText();
        }
        else
        {
            sw = file.AppendText();
        }
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }

   
}
