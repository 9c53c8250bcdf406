/*
 * Loads Config.txt from StreamingAssets as JSON once, on first access to instance, and reads
 * values by section and name. For example, GetFloat("speed", "distanceSpeed") reads
 * jsonData["speed"]["distanceSpeed"].
 */
using System.Text;
using UnityEngine;
using LitJson;


public class ConfigData 
{
    static ConfigData configData;

    public static ConfigData instance
    {
        get
        {
            if (configData == null)
            {
                configData = new ConfigData();
                init();
            }
            return configData;
        }
    }


    static JsonData jsonData;
    static void init()
    {
        string path = string.Empty;

        path = Application.dataPath + "/StreamingAssets/Config.txt";

        // If the file is missing or is not valid JSON, jsonData stays null, and every getter logs
        // an error and returns its default.
        bool fileExists = FileHandle.instance.isExistFile(path);
        if (fileExists)
        {
            string value = FileHandle.instance.FileToString(path, Encoding.Default);
            try
            {
                jsonData = JsonMapper.ToObject(value);              
            }
            catch
            {
                Debug.LogError("配置文件格式出错");         
            }
        }
    }
    /// <summary>
    /// Any failed lookup or parse returns string.Empty, 0 or 0f rather than throwing.
    /// </summary>
    public string GetString(string key, string name)
    {
        string value = string.Empty;

        try
        {
            value = jsonData[key][name].ToString();
        }
        catch
        {
            value = string.Empty;

            Debug.LogError("输入的类型或者名字错了 ");
        }
        return value;

    }

    public int GetInt(string key, string name)
    {
        int value = 0;
        try
        {
            value = int.Parse(jsonData[key][name].ToString());
        }
        catch
        {
            value = 0;          
            Debug.LogError("输入的类型或者名字错了 ");
        }

        return value;

    }
    public float GetFloat(string key, string name)
    {
        float value = 0;
        try
        {
           // float.Parse uses the current culture's number format.
           value = float.Parse(jsonData[key][name].ToString());

        }
        catch
        {
            value = 0;

            Debug.LogError("输入的类型或者名字错了 " );
        }

        return value;

    }
}

/// <summary>
/// One static user id shared by the whole program.
/// </summary>
public class UserData 
{
    public static string uid;
}
