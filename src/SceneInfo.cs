/*
 * Shared scene constants: tag strings, object names and layer numbers that the mesh builders
 * assign and look up, plus a size unit. The fields are static and writable, so any change affects
 * every later lookup.
 */
using System;
using UnityEngine;

public class SceneInfo
{
    public SceneInfo()
    { }
    /// <summary>
    /// Tag values must be defined in the project's tag settings, because Unity throws when an
    /// undefined tag is assigned.
    /// </summary>
    public static String wallTag = "Wall";//墙的标签

    public static String floorTag = "Floor";//地板的标签

    public static String ceilingTag = "Ceiling";//顶面的标签 

    public static String dragTag = "drag";//拖拽对象

    public static String uiTag = "UIMenu";// UI菜单

    public static String textureTag = "texture";// 记录墙面贴图

    public static String barTag = "UIBar"; // 进度条标签

    public static String cylinderTag = "Cylinder"; // 圆柱标签

    public static String wallName = "Wall"; // 墙的名字

    public static String floorName = "Floor"; // 地板的名字

    public static String ceilingName = "Ceiling"; // 顶面的名字

    public static String boxName = "BoxCube";

    public static String outWallPlaneTag = "OutWallPlane";

public static String drawBG = "DrawBg"; //复制画布的名称

public static string ceilingUI = "CeilingUI";   //吊顶UI面
    //单位是分米
    public static int sizeUnit = 1000;

    /// <summary>
    /// CreateMesh puts the walls, floor and ceiling on these layers.
    /// </summary>
    public static int wallLayer = 8;//墙的层
    public static int floorLayer = 9;//地板的层
    public static int ceilingLayer = 10;//顶面的层
    public static int dragLayer = 11;//拖拽的层
    public static int oneWallLayer = 12;//正视图墙体的层
    public static int twoWallLayer = 13;//正视图墙体的层
    public static int threeWallLayer = 14;//正视图墙体的层
    public static int fourWallLayer = 15;//正视图墙体的层
    public static int drawBGLayer = 16;
    public static int sceneUILauer = 17;//场景UI的层，主相机不显示
}
