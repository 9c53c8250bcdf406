/*
 * Static helpers for transforms and files. They ease rotation toward a direction and find
 * descendants by name or by predicate. They walk up to the nearest ancestor with ItemData or Group
 * and tag a whole hierarchy. They also hash a file to a lowercase MD5 hex string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CS.Data;
using CS.CreateSpace.Space;
using UnityEngine;

public static class TransformHelper
{
    /// <summary>
    /// 物体转向
    /// </summary>
    /// <param name="targetDir">目标转向</param>
    /// <param name="transform">本对象</param>
    /// <param name="rotationSpeed">对象旋转速度</param>
    public static void LookAtTarget(Vector3 targetDir, Transform transform, float rotationSpeed)
    {
        // A zero direction has no look rotation, so the call leaves the rotation unchanged.
        if (targetDir == Vector3.zero)
            return;

        Quaternion rotTarget = Quaternion.LookRotation(targetDir);
        // rotationSpeed is a blend fraction, not degrees: at 0.1 each call covers 10% of the
        // remaining angle.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotTarget, rotationSpeed);
    }


    /// <summary>
    /// 根据名称查找对应子对象
    /// </summary>
    /// <param name="parent">根节点</param>
    /// <param name="goName">目标名称</param>
    public static Transform FindChild(Transform parent, string goName)
    {
        // A direct child wins first; otherwise each child's whole subtree is searched in order, so
        // a deep match under the first child beats a shallow one under the second.
        Transform child = parent.FindChild(goName);
        if (child != null)
            return child;

        for (int i = 0; i < parent.childCount; i++)
        {
            child = parent.GetChild(i);
            Transform grandson = FindChild(child, goName);
            if (grandson != null)
                return grandson;
        }

        return null;
    }


    /// <summary>
    /// 根据名称查找所有子对象 并且返回
    /// </summary>
    public static Transform[] FindAllChild(Transform parent, FindHandler<Transform> handler)
    {
        var newChild = new List<Transform>();

        // Index 0 is the parent's own transform, and the loop below starts at 1 to skip it.
        Transform[] children = parent.GetComponentsInChildren<Transform>();

        for (int i = 1; i < children.Length; i++)
            if (handler(children[i]))
                newChild.Add(children[i]);
        // Returns null, not an empty array, when nothing matches.
        if (newChild.Count > 0) return newChild.ToArray();
        return null;
    }
    /// <summary>
    /// 查找含有资源数据的父对象
    /// </summary>
    public static GameObject FindDataParent(GameObject child)
    {
        // Stops at the first object carrying ItemData or at the root, so the returned object may
        // lack ItemData.
        if (child.transform.parent != null && (child.GetComponent<ItemData>() == null))
        {
            return FindDataParent(child.transform.parent.gameObject);
        }
        return child;
    }
    /// <summary>
    /// 查找含有组的父对象
    /// </summary>
    public static GameObject FindParent(GameObject child)
    {
        // Same climb as FindDataParent, but it looks for Group.
        if (child.transform.parent != null && (child.GetComponent<Group>() == null))
        {
            return FindParent(child.transform.parent.gameObject);
        }
        return child;
    }

    /// <summary>
    /// 根据类型和名称查找对应子节点
    /// </summary>
    public static void FinChildType<T>(Transform transform, ref T type, string name)
    {
        // When no descendant has the name, FindChild returns null and this call throws.
        type = FindChild(transform, name).GetComponent<T>();
    }
    /// <summary>
    /// 给全部子节点添加标签
    /// </summary>
    public static void AddTagAll(string tagName, GameObject targetParent)
    {
        // Includes targetParent itself.
        Transform[] targetChilds = targetParent.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < targetChilds.Length; i++)
        {
            AddTag(tagName, targetChilds[i].gameObject);
        }
    }
    /// <summary>
    /// 添加标签
    /// </summary>
    public static void AddTag(string tagName, GameObject target)
    {
        target.tag = tagName;
    }
    /// <summary>
    /// 生成文件MD5
    /// </summary>
    public static string BuildFileMd5(string filename)
    {
        // Stays null if opening or reading the file throws, since the exception is swallowed.
        string file_md5 = null;
        try
        {
            using (FileStream fs = File.OpenRead(filename))
            {
                MD5 md5 = MD5.Create();
                byte[] fileMd5Bytes = md5.ComputeHash(fs);
                file_md5 = FormatMD5(fileMd5Bytes);
            }
        }
        catch (Exception )
        {
        }
        return file_md5;
    }
    /// <summary>
    /// 生成md5
    /// </summary>
    public static string FormatMD5(byte[] data)
    {
        // Bytes {0x0A, 0xFF} give "0A-FF", then "0aff"; a 16-byte MD5 becomes 32 hex characters.
        return BitConverter.ToString(data).Replace("-", string.Empty).ToLower();
    }
    /// <summary>
    /// Predicate used by FindAllChild; returning true keeps that transform.
    /// </summary>
    public delegate bool FindHandler<T>(T obj);
}
