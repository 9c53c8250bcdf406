using UnityEngine;

public class Regedit {
    /// <summary>
    /// Key path under LocalMachine used by Write, Read and Exist.
    /// </summary>
    private string writePath = "SOFTWARE\\TagReceiver\\Params\\GarlaVex";//写这写 软件\器件\参数类别\
    private string path = "SOFTWARE";//看这 软件商\器件\
    /// <summary>
    /// Name of the value stored under writePath.
    /// </summary>
    private string name = "subKey";//每个项有名称  参数的名称写这
    /// <summary>
    /// 是否存在
    /// </summary>
    public bool Exists {
        get {
            return Exist();
        }
    }
    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="value"></param>
    public void Write(string value) {
        // CreateSubKey opens the key or creates it. Writing under LocalMachine generally needs
        // administrator rights on Windows.
        SetRegistryData(Microsoft.Win32.Registry.LocalMachine, writePath, name, value);
    }
    /// <summary>
    /// 读取注册表
    /// </summary>
    public string Read() {
        // Returns an empty string when the key or the value is absent.
        return GetRegistryData(Microsoft.Win32.Registry.LocalMachine, writePath, name); ;
    }
    /// <summary>
    /// 是否存在
    /// </summary>
    /// <returns></returns>
    private bool Exist() {
        // Checks only that the key exists, not whether the value is set.
        Microsoft.Win32.RegistryKey root = Microsoft.Win32.Registry.LocalMachine;
        // 获取子项  
        Microsoft.Win32.RegistryKey key1 = root.OpenSubKey(writePath);
        if (key1 == null) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 获取注册表的键值
    /// </summary>
    /// <param name="root"></param>
    /// <param name="subkey"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    private string GetRegistryData(Microsoft.Win32.RegistryKey root, string subkey, string name) {
        string registData = string.Empty;
        Microsoft.Win32.RegistryKey aimdir = root.OpenSubKey(subkey);
        if (aimdir != null) {
            registData = aimdir.GetValue(name, string.Empty).ToString();
        }
        return registData;
    }
    /// <summary>
    /// 写入注册表
    /// </summary>
    /// <param name="root"></param>
    /// <param name="subkey"></param>
    /// <param name="name"></param>
    /// <param name="value"></param>
    private void SetRegistryData(Microsoft.Win32.RegistryKey root, string subkey, string name, string value) {
        Microsoft.Win32.RegistryKey aimdir = root.CreateSubKey(subkey); //创建目录与键值
        aimdir.SetValue(name, value); //创建目录与键值
    }
    /// <summary>
    /// 删除注册表项
    /// </summary>
    /// <param name="root"></param>
    /// <param name="subkey"></param>
    /// <param name="name"></param>
    private void DeleteRegist(Microsoft.Win32.RegistryKey root, string subkey, string name) {
        Microsoft.Win32.RegistryKey aimdir = root.OpenSubKey(subkey, true);
        if (aimdir == null) {
            return;
        }
        string[] subkeyNames;
        // Deletes the subkey called name together with all its children; it does not delete a
        // value.
        subkeyNames = aimdir.GetSubKeyNames();
        foreach (string item in subkeyNames) {
            if (item == name) {
                aimdir.DeleteSubKeyTree(name);
            }
        }
    }
    /// <summary>
    /// 判断注册表项是否存在
    /// </summary>
    /// <param name="root"></param>
    /// <param name="subkey"></param>
    /// <param name="name"></param>
    private bool IsRegistryExist(Microsoft.Win32.RegistryKey root, string subkey, string name) {
        bool _exist = false;
        string[] subkeyNames;
        Microsoft.Win32.RegistryKey aimdir = root.OpenSubKey(subkey);
        if (aimdir == null) {
            return _exist;
        }
        // Matches subkey names, not value names.
        subkeyNames = aimdir.GetSubKeyNames();
        foreach (string keyName in subkeyNames) {
            if (keyName == name) {
                _exist = true;
                return _exist;
            }
        }
        return _exist;
    }

}
