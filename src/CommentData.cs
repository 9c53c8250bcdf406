/*
 * Sets up shared rendering resources for the room scene and loads textures onto product materials.
 * Awake creates the floor, mirror floor, ceiling, wall, plane and cube materials from shaders
 * found by name, loads default textures from Resources and caches the object named UI Root, and
 * other code then reads these public fields. SetMaterialAllTexture builds a texture path from the
 * item's produceType and model, using ConvertName to choose a folder prefix, and applies the
 * colour and normal maps it finds. The draw-room atlas is loaded only on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CS.Data.Left;
using DevelopEngine;

/// <summary>
/// 配置数据
/// </summary>
public class CommentData : MonoSingleton<CommentData>
{
    /// <summary>
    /// 空间背景贴图文件夹名称
    /// </summary>
    public string roomTextureURI = "Textures/Right/Space/";
    public Material floorMate;
    public Material floorMateMirror;
    public Material ceilingMate;
    public Material wallMate;
    public Material verticalPlanMate;
    public Material transparentMate;
    public Material cubeDefault;
    public Material cubeTransparency;
    /// <summary>
    /// 空间地板贴图文件夹名称
    /// </summary>
    public string roomTextureFloorURI = "Floor";

    public string roomTextureWallURI = "Wall";

    public string roomTextureSmallpoxURI = "Smallpox";

    public Texture ceilingTexture;
    public Texture floorTexture;
    public GameObject fontGame;
    public UIFont msyh;
    private UnityEngine.Color color;

    public int streamVersionID = -1;

    /// <summary>
    /// 当前空间计算用窗户数量
    /// </summary>
    public int WindowNum = 10;

    public Texture cubemapStudioGrey;
    public Texture diffuse;
    public Texture normal;
    public Shader bumpedSpecularIBL;
    private float grayValue = 0.53f;

    public UnityEngine.Color selectColor;
    public Shader doorAndWindown;
    public Dictionary<string, int> assetBundle;
    public int decorationID;

    private UIAtlas drawRoomAtlas;
    /// <summary>
    /// Loads from Resources on first read and caches the result. If loading fails the field stays
    /// null, and the next read tries again.
    /// </summary>
    public UIAtlas DrawRoomAtlas
    {
        get
        {
            if (drawRoomAtlas == null)
            {
                drawRoomAtlas = Resources.Load("Atlases/Right/DrawRoom/DrawRoom", typeof(UIAtlas)) as UIAtlas;
            }
            return drawRoomAtlas;
        }
    }
    /// <summary>
    /// 摄像机缺省注视方向
    /// </summary>
    public Vector3 lookTarget = new Vector3(1, 0, 0);

    private GameObject uiRoot;
    /// <summary>
    /// Null if no object named UI Root existed when Awake ran.
    /// </summary>
    public GameObject UIROOT
    {
        get { return uiRoot; }
    }

    void Awake()
    {
        // Camera.main must exist when Awake runs, because it is dereferenced here.
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        uiRoot = GameObject.Find("UI Root");
        color = new UnityEngine.Color(0.8f, 0.8f, 0.8f);
        floorMate = new Material(Shader.Find("Standard (Specular setup)"));
        // The mirror floor's reflection settings are applied through named shader properties.
        floorMateMirror = new Material(Shader.Find("Mirrors/Bumped Specular"));
        floorMateMirror.SetFloat("_BlendLevel", 0.9f);
        floorMateMirror.SetFloat("_Shininess", 0.33f);
        floorMateMirror.SetFloat("_Bumpness", 1.0f);
        floorMateMirror.SetFloat("_RefRate", 0.12f);
        floorMateMirror.SetFloat("_Distortion", 0.0f);
        floorMateMirror.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f));
        ceilingMate = new Material(Shader.Find("Standard (Specular setup)"));
        ceilingMate.SetColor("_EmissionColor", new Color(0.2f, 0.2f, 0.2f));
        wallMate = new Material(Shader.Find("Standard (Specular setup)"));
        wallMate.SetColor("_Color", new Color(1, 1, 1));
        verticalPlanMate = new Material(Shader.Find("Standard"));
        transparentMate = new Material(Shader.Find("Standard"));
        doorAndWindown = Shader.Find("Self_Illumination");
        cubeDefault = new Material(Shader.Find("Standard"));
        cubeTransparency = new Material(Shader.Find("Transparent/Diffuse"));
        // An alpha of 0 makes cubes using this material fully transparent.
        cubeTransparency.color = new UnityEngine.Color(1, 1, 1, 0);
        cubeDefault.color = new UnityEngine.Color(0.2f, 0.2f, 0.2f);
        // With the default field values this loads Textures/Right/Space/Floor/Floor.
        floorTexture = Resources.Load(roomTextureURI + roomTextureFloorURI + "/" + roomTextureFloorURI, typeof(Texture)) as Texture;
        cubemapStudioGrey = Resources.Load("NotTexture/CubemapStudioGrey", typeof(Texture)) as Texture;
        diffuse = Resources.Load("NotTexture/White", typeof(Texture)) as Texture;
        normal = Resources.Load("NotTexture/Brushed_Spec", typeof(Texture)) as Texture;
        bumpedSpecularIBL = Shader.Find("Marmoset/Bumped Specular IBL");
        selectColor = new UnityEngine.Color(0.3f, 0.89f, 1f, 1f);
    }
    /// <summary>
    /// 修改贴图
    /// </summary>
    /// <param name="mate">要修改的材质</param>
    /// <param name="data">传入的数据类</param>
    public void SetMaterialAllTexture(Material mate, ProduceItemData data)
    {
        // The colour map is tried first as .jpg and then as .png, named as the ConvertName prefix
        // followed by the model name.
        Texture texture = MonoSingleton<SelectModel>.Instance.LoadTexture(data.produceType, ConvertName(data) + data.model + ".jpg");
        if(texture == null) 
        {
            texture = MonoSingleton<SelectModel>.Instance.LoadTexture(data.produceType, ConvertName(data) + data.model + ".png");
        }
        // The normal map name is the model name plus _normal, with no prefix or extension.
        Texture normalMap = MonoSingleton<SelectModel>.Instance.LoadTexture(data.produceType, data.model + "_normal");
        // A texture that fails to load leaves the material's current map in place rather than
        // clearing it.
        if (texture != null)
        {
            mate.mainTexture = texture;
        }
        if (normalMap != null)
        {
            mate.SetTexture("_BumpMap", normalMap);
            // Both normal strengths are set to 0.1 whenever a normal map is applied.
            mate.SetFloat("_DetailNormalMapScale", 0.1f);
            mate.SetFloat("_BumpScale", 0.1f);
        }
    }

    private string ConvertName(ProduceItemData data)
    {
        string prefix = string.Empty;
        // Null data, or data with a null model, gives an empty prefix.
        if(data != null)
        {
            if(data.model != null)
            {
                prefix = data.model.ToLower();
            }
            // Matching uses the lower-cased model and tests wall before floor, so a model named
            // WallFloor gets the wall folder. A model that matches neither word returns its own
            // lower-cased name as the prefix.
            if(prefix.Contains("wall"))
            {
                prefix = "assets/resources/packurl/environment/墙面/";
            }
            else if(prefix.Contains("floor"))
            {
                prefix = "assets/resources/packurl/environment/地板/";
            }
        }
        return prefix;
    }
}
