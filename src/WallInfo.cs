/*
 * Component on each wall root that records the wall's corner points, its faces and caps, and
 * per-wall data that other code reads; GenerateCube and CreateWall fill the geometry fields.
 */
using UnityEngine;
using System.Collections.Generic;
public class WallInfo : MonoBehaviour
{
    public List<Vector3> pointList;//墙体4个点
    public List<Transform> wallPoint;//墙体4个点
    public List<Transform> boxCube = new List<Transform>();
    public Transform outerPlane;//外面的面
    public Transform insidePlane;//里面的面
    public Texture texture;//正面墙的纹理，用于判断那个墙体游泳贴图
    public GameObject upPlane;//上面的面
    public GameObject upwardPlane;//下面的面
    public int currLayer;//每堵墙的Layer
    /// <summary>
    /// Null until GenerateCube computes it from the inner face.
    /// </summary>
    public System.Nullable<Vector3> normal;
    public List<GameObject> wallItem = new List<GameObject>();
    public CS.BRATALIN.Draw.Line line;
    public int lightRank = -1;

    // 假窗数量
    public int windowNum;
    /// <summary>
    /// 名字
    /// </summary>
    public string wallName;
    public string upWardName;
    /// <summary>
    /// 数据中的索引
    /// </summary>
    public int wallOrder;
}
