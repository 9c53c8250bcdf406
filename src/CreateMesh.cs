/*
 * Builds a room's geometry from point lists and keeps track of the objects, so they can be
 * re-parented and destroyed together. The floor and ceiling are DrawMesh polygons. Each wall is
 * four quads standing on a four-corner footprint, plus bottom, raised-bottom and top polygons, and
 * a WallInfo records its parts. wallHigh is read at build time, so SetSpaceHigh must run before
 * CreateWall and CreatorCeiling to take effect. The material setters find their targets in the
 * scene by tag or by component, so the floor, ceiling or walls must exist first. Empty destroys
 * what the lists hold and clears them for the next room.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// <para> 根据墙站生成网格的模型 </para>
/// </summary>
class CreateMesh : SpaceManager
{

    /// <summary>
    /// Parent of the last vertical plane's two faces; it is not in listPlan, so SetRoot and Empty
    /// leave it alone and only SetVerticalPlanRoot moves it.
    /// </summary>
    private GameObject VerticalPlan;
    /// <summary>
    /// Set by SetRoot and destroyed by Empty along with everything under it.
    /// </summary>
    private GameObject root;
    /// <summary>
    /// Null until SetFloorMaterial first runs; afterwards it is the CommentData material the floor
    /// renderer was given, not a per-renderer copy.
    /// </summary>
    private Material floorMate;
    private Material wallMate;
    /// <summary>
    /// Points at CommentData.Instance.floorMate itself, so texturing it changes that material for
    /// everything else holding it, including floorMate after a non-mirror SetFloorMaterial.
    /// </summary>
    private Material verticalPlanMate;
    /// <summary>
    /// Per-renderer material of the visible ceiling, looked up once by SetCeilingMaterial.
    /// </summary>
    private Material ceilingMate;

    private DrawMesh drawMesh = new DrawMesh();
    /// <summary>
    /// Every floor face, ceiling root and wall built here; SetRoot re-parents these and Empty
    /// destroys them.
    /// </summary>
    private List<GameObject> listPlan = new List<GameObject>();
    private List<GameObject> listCylinder = new List<GameObject>();
    /// <summary>
    /// Transform of corner 2 of each wall, one per wall in build order; GetWallInsidePoint reads
    /// their live positions.
    /// </summary>
    private List<Transform> WallInsidePoint = new List<Transform>();
    /// <summary>
    /// Inside faces of the walls, which are also children of the wall roots held in listPlan.
    /// </summary>
    private List<GameObject> listSide = new List<GameObject>();
    /// <summary>
    /// Height used for walls and the ceiling at the moment they are built; it stays 3 until
    /// SetSpaceHigh changes it.
    /// </summary>
    private float wallHigh = 3f;
    private RoomPointConvert pointConvert = new RoomPointConvert();

    public CreateMesh()
    {

    }


    /// <summary>
    /// Only objects already in listPlan are moved, so anything built after this call stays where it
    /// is, and the vertical plane is never moved here.
    /// </summary>
    public override void SetRoot(Transform root)
    {
        for (int i = 0; i < listPlan.Count; i++)
        {
            listPlan[i].transform.parent = root;
        }
        this.root = root.gameObject;
        PositionHelp.SetCentral(root);

    }
    public override void SetVerticalPlanRoot(Transform root)
    {
        // Does nothing until CreateVerticalPlan has run.
        if (this.VerticalPlan != null)
        {
            this.VerticalPlan.transform.parent = root;
        }
    }
    public override void SetSpaceHigh(float high)
    {
        wallHigh = high;
    }

    /// <summary>
    /// 创建地板
    /// </summary>
    /// <param name="position">地板顶点</param>
    public override void CreateFloor(List<Vector3> position)
    {
        // Each call makes a fresh light-grey material for the visible floor, while the downward
        // face uses the shared transparent material.
        Material floorMaterial = new Material(Shader.Find("Standard (Specular setup)"));
        floorMaterial.color = new Color(0.8f, 0.8f, 0.8f);

        // The Up and Down orders force opposite winding on the same outline, so one face looks up
        // and one looks down. DrawPolygon may reverse the passed list in place, so the caller's
        // list ends in the winding of the last call.
        GameObject floor = drawMesh.DrawPolygon(position, DrawOrder.Up, DrawAxial.LEVEL, floorMaterial);
        GameObject floor2 = drawMesh.DrawPolygon(position, DrawOrder.Down, DrawAxial.LEVEL, CommentData.Instance.transparentMate);
        floor2.name = SceneInfo.floorName + "Down";
        floor.name = SceneInfo.floorName;

        // Only the upper face carries the floor tag, the Mirror component and a collider, so
        // SetFloorMaterial's tag lookup picks it and not the underside.
        floor.tag = SceneInfo.floorTag;
        floor.AddComponent<Mirror>();
        floor.layer = SceneInfo.floorLayer;
        floor2.layer = SceneInfo.floorLayer;

        floor.AddComponent<MeshCollider>();
        listPlan.Add(floor);
        listPlan.Add(floor2);
    }

    /// <summary>
    /// 创建垂直面
    /// </summary>
    /// <param name="position"></param>
    public override GameObject CreateVerticalPlan(List<Vector3> position)
    {
        // Runs first so verticalPlanMate is set before the faces use it; it also retextures that
        // material on every call.
        SetVerticalPlanMaterial();
        // Each call replaces this reference, so an earlier vertical plane is no longer tracked
        // here.
        VerticalPlan = new GameObject();
        VerticalPlan.name = "VerticalPlan";
        // Both faces share one material and differ only in winding, so the plane shows from the
        // front and from the back.
        GameObject wallSide_1 = drawMesh.DrawPolygon(position, DrawOrder.Up, DrawAxial.VERTICAL, verticalPlanMate);
        GameObject wallSide_2 = drawMesh.DrawPolygon(position, DrawOrder.Down, DrawAxial.VERTICAL, verticalPlanMate);
        wallSide_1.name = "WallFront";
        wallSide_2.name = "WallBack";
        wallSide_1.transform.parent = VerticalPlan.transform;
        wallSide_2.transform.parent = VerticalPlan.transform;
        return VerticalPlan;
    }

    /// <summary>
    /// 创建吊顶
    /// </summary>
    /// <param name="positionList"></param>
    /// <returns></returns>
    public override GameObject CreatorCeiling(List<Vector3> positionList)
    {

        GameObject ceiling = new GameObject();
        ceiling.name = "CeilingRoot";

        // Slab thickness: with wallHigh 3 and a floor point at y 0, vertise1 lies at y 3 and
        // vertise2 at y 2.8.
        float ceilingwidth = 0.2f;
        List<Vector3> vertise1 = new List<Vector3>();
        for (int i = 0; i < positionList.Count; i++)
        {
            vertise1.Add(new Vector3(positionList[i].x, positionList[i].y + wallHigh, positionList[i].z));
        }

        List<Vector3> vertise2 = new List<Vector3>();
        for (int i = 0; i < positionList.Count; i++)
        {
            vertise2.Add(new Vector3(vertise1[i].x, vertise1[i].y - ceilingwidth, vertise1[i].z));
        }

        // Walks the lower outline backwards, pairing each point with the one before it and
        // wrapping at index 0. With four points value starts at 3, giving edges 3 to 2, 2 to 1, 1
        // to 0 and, once value reaches 0, 0 to 3. Each quad rises ceilingwidth from vertise2 to
        // the level of vertise1.
        int value = vertise2.Count - 1;
        for (int i = vertise2.Count - 1; i >= 0; i--)
        {
            Vector3 startPos = vertise2[i];
            Vector3 endPos = vertise2[value-- <= 0 ? vertise2.Count - 1 : value];

            GameObject side = drawMesh.CreateQuad(startPos, endPos, ceilingwidth, CommentData.Instance.transparentMate);
            side.name = "side";
            side.transform.parent = ceiling.transform;
          }

        // The visible ceiling is the lower outline, drawn to face down with the ceiling material;
        // the upper outline gets a transparent cap facing up.
        GameObject ceilingPlane = drawMesh.DrawPolygon(vertise2, DrawOrder.Down, DrawAxial.LEVEL, CommentData.Instance.ceilingMate);
        GameObject topPlane = drawMesh.DrawPolygon(vertise1, DrawOrder.Up, DrawAxial.LEVEL, CommentData.Instance.transparentMate);
        // CreateMesh gives every vertex an up normal, so the visible underside is switched to down
        // and lighting treats it as facing downward.
        Mesh mesh = ceilingPlane.GetComponent<MeshFilter>().mesh;
        Vector3[] normals = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = Vector3.down;
        }
        mesh.normals = normals;
        ceilingPlane.name = SceneInfo.ceilingName;
        topPlane.name = "Ceiling2";
        ceilingPlane.tag = SceneInfo.ceilingTag;
        topPlane.tag = SceneInfo.ceilingTag;
        // Only the visible underside gets a collider.
        ceilingPlane.AddComponent<MeshCollider>();
        ceilingPlane.layer = SceneInfo.ceilingLayer;
        topPlane.layer = SceneInfo.ceilingLayer;
        ceilingPlane.transform.parent = ceiling.transform;
        topPlane.transform.parent = ceiling.transform;
        CS.Space.Info.CeilingInfo ceilingInfo = ceiling.AddComponent<CS.Space.Info.CeilingInfo>();
        // The caller's list is stored, not copied, so later changes to it show here.
        ceilingInfo.PointList = positionList;
        ceilingInfo.ceiling = ceilingPlane;
        PositionHelp.SetCentral(ceiling.transform);
        PositionHelp.AddLayerAll(ceiling.transform, SceneInfo.ceilingLayer);
        listPlan.Add(ceiling);
        return ceiling;
    }


    /// <summary>
    /// 创建墙
    /// </summary>
    public override void CreateWall(List<List<Vector3>> pointList)
    {
        // Each inner list must hold four corners, because GenerateCube returns null for any other
        // count. The loop index becomes the suffix of the wall's inside-face name.
        for (int i = 0; i < pointList.Count; i++)
        {
            GameObject wall = GenerateCube(pointList[i], i.ToString());
            listPlan.Add(wall);
            WallInfo info = wall.GetComponent<WallInfo>();
            // This is the same list object GenerateCube used, including any reversal its polygon
            // calls made.
            info.pointList = pointList[i];
        }
    }

    /// <summary>
    /// 创建一道墙
    /// </summary>
    /// <param name="listPos">4个顶点坐标，0为外部左下角，1为外部右下角，2为内部右下角，3为内部左下角</param>
    /// <returns></returns>
    public override GameObject GenerateCube(List<Vector3> listPos, string insideIndex)
    {
        GameObject go = new GameObject();
        go.name = "Wall";
        if (listPos.Count != 4)
        {
            return null;
        }

        WallInfo info = go.AddComponent<WallInfo>();

        // Pairs each corner with the next and wraps to 0, giving edges 0-1, 1-2, 2-3 and 3-0. With
        // the corner order in the summary, i 0 is the outer face, i 2 the inner face, and i 1 and
        // i 3 the end faces.
        int next = 0;
        for (int i = 0; i < listPos.Count; i++)
        {
            Vector3 startPos = listPos[i];
            Vector3 endPos = listPos[next++ >= listPos.Count - 1 ? 0 : next];
            #region 墙面
            GameObject wallItem;
            // Only the inner face gets the shared wall material, a collider, the wall tag and a
            // kinematic Rigidbody, and its texture and normal are copied into WallInfo.
            if (i == 2)
            {
                Material mate = CommentData.Instance.wallMate;
                wallItem = drawMesh.CreateQuad(startPos, endPos, wallHigh, mate);
                wallItem.AddComponent<MeshCollider>();
                wallItem.tag = SceneInfo.wallTag;
                wallItem.name = "Inside" + insideIndex;
                this.listSide.Add(wallItem);
                info.texture = mate.mainTexture;
                info.normal = PositionHelp.GetNormal(wallItem.GetComponent<MeshFilter>().mesh.vertices);
                wallItem.AddComponent<Rigidbody>().isKinematic = true;
            }
            else
            {
                wallItem = drawMesh.CreateQuad(startPos, endPos, wallHigh, CommentData.Instance.transparentMate);
                wallItem.name = "Side";
            }
            wallItem.transform.parent = go.transform;
            // The outer face was built above as a transparent side; here it becomes the tagged,
            // collidable Outside face.
            if (i == 0)
            {
                info.outerPlane = wallItem.transform;
                wallItem.AddComponent<MeshCollider>();
                wallItem.tag = SceneInfo.outWallPlaneTag;
                wallItem.name = "Outside";
            }
            if (i == 2) info.insidePlane = wallItem.transform;
            #endregion
        }

        //地板
        GameObject bottom = drawMesh.DrawPolygon(listPos, DrawOrder.Down, DrawAxial.LEVEL, CommentData.Instance.transparentMate);
        bottom.name = "Down";
        bottom.transform.parent = go.transform;
        // The bottom polygon call above may have reversed listPos in place, so this outline, the
        // top outline and the Point children below follow whatever order it left.
        List<Vector3> vertise1 = new List<Vector3>();
        for (int i = 0; i < listPos.Count; i++)
        {
            // Raised 0.01 so the collidable Upward face sits just above the Down face instead of
            // in the same plane.
            vertise1.Add(new Vector3(listPos[i].x, listPos[i].y + 0.01f, listPos[i].z));
        }
        //创建最下面的一个面（网格）用于射线检测的使用
        GameObject upward = drawMesh.DrawPolygon(vertise1, DrawOrder.Up, DrawAxial.LEVEL, CommentData.Instance.transparentMate);
        upward.name = "Upward";
        upward.transform.parent = go.transform;
        //添加碰撞器
        upward.AddComponent<MeshCollider>();
        upward.tag = SceneInfo.wallTag;

        info.upwardPlane = upward;

        //创建最上面的一个面（网格）用于射线检测的使用
        List<Vector3> vertise2 = new List<Vector3>();
        for (int i = 0; i < listPos.Count; i++)
        {
            vertise2.Add(new Vector3(listPos[i].x, listPos[i].y + wallHigh, listPos[i].z));
        }

        // Top cap at wall height, with no collider.
        GameObject up = drawMesh.DrawPolygon(vertise2, DrawOrder.Up, DrawAxial.LEVEL, CommentData.Instance.transparentMate);
        up.name = "Up";
        up.transform.parent = go.transform;
        info.upPlane = up;
        AddWallPoint(listPos, info, go.transform);
        PositionHelp.SetCentral(go.transform);
        PositionHelp.AddLayerAll(go.transform, SceneInfo.wallLayer);
        return go;
    }
    /// <summary>
    /// Adds an empty child at each corner's world position and stores the children in WallInfo; the
    /// list needs at least three entries for the index 2 read below.
    /// </summary>
    private void AddWallPoint(List<Vector3> list, WallInfo info, Transform root)
    {
        List<Transform> wallPostion = new List<Transform>();
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = new GameObject();
            go.name = "Point";
            go.transform.parent = root;
            go.transform.position = list[i];
            wallPostion.Add(go.transform);
        }
        info.wallPoint = wallPostion;

       // Only the inner corner where the wall starts (corner 2) is recorded for GetWallInsidePoint.
       WallInsidePoint.Add(wallPostion[2]);
    }
    /// <summary>
    /// 设置地板材质
    /// </summary>
    public override void SetFloorMaterial(CS.Data.Left.ProduceItemData data = null)
    {
        // First call only: reads the tagged floor's renderer material, so a floor from CreateFloor
        // must already exist.
        if (floorMate == null)
        {
            floorMate = GameObject.FindGameObjectWithTag(SceneInfo.floorTag).GetComponent<MeshRenderer>().material;
            floorMate.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);
        }
        Material mate;
        // The assignment expression yields the CommentData material itself, so floorMate, and the
        // textures applied below, act on that shared material rather than on a copy.
        if (data != null && data.isMirror)
        {
            mate = GameObject.FindGameObjectWithTag(SceneInfo.floorTag).GetComponent<MeshRenderer>().material = CommentData.Instance.floorMateMirror;
            this.floorMate = mate;
        }
        else
        {
            mate = GameObject.FindGameObjectWithTag(SceneInfo.floorTag).GetComponent<MeshRenderer>().material = CommentData.Instance.floorMate;
            this.floorMate = mate;
        }
        // With no data, only the material swap happens.
        if (data == null) return;
        CommentData.Instance.SetMaterialAllTexture(floorMate, data);


    }
    /// <summary>
    /// 设置顶面材质
    /// </summary>
    public override void SetCeilingMaterial(CS.Data.Left.ProduceItemData data = null)
    {
        if (ceilingMate == null)
        {
            // Accessing .material gives this renderer its own material instance, so the colour
            // change does not reach other objects. The visible ceiling is the one its CeilingInfo
            // names: the transparent top slab carries the ceiling tag too.
            ceilingMate = GameObject.FindObjectOfType<CS.Space.Info.CeilingInfo>().ceiling.GetComponent<MeshRenderer>().material;
            ceilingMate.color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
        }
        if (data == null) return;
        CommentData.Instance.SetMaterialAllTexture(ceilingMate, data);
    }
    /// <summary>
    /// 设置墙壁材质
    /// </summary>
    public override void SetWallMaterial(CS.Data.Left.ProduceItemData data = null)
    {
        // GetWallMaterial runs even without data, and its reads give each wall renderer its own
        // material copy.
        List<Material> listMate = GetWallMaterial();
        if (data == null) return;
        for (int i = 0; i < listMate.Count; i++)
        {
            CommentData.Instance.SetMaterialAllTexture(listMate[i], data);
        }
    }
    /// <summary>
    /// 设置垂直面材质
    /// </summary>
    public override void SetVerticalPlanMaterial(Texture texture = null)
    {
        if (verticalPlanMate == null)
        {
            verticalPlanMate = CommentData.Instance.floorMate;
        }

        // Builds a product request from two ConfigData entries and textures the material with it
        // on every call.
        CS.Data.Left.ProduceItemData data = new CS.Data.Left.ProduceItemData();
        data.model = ConfigData.instance.GetString("matrial", "floor");
        data.produceType = ConfigData.instance.GetString("matrial", "package");
        CommentData.Instance.SetMaterialAllTexture(verticalPlanMate, data);
    }
    /// <summary>
    /// 获取吊顶材质
    /// </summary>
    public override Material GetCeilingMaterial()
    {
        // Null until SetCeilingMaterial has run, and null again after Empty.
        return ceilingMate;
    }
    /// <summary>
    /// 获取地板材质
    /// </summary>
    /// <returns></returns>
    public override Material GetFloorMaterial()
    {
        // Null until SetFloorMaterial has run.
        return floorMate;
    }
    /// <summary>
    /// 获取墙壁材质
    /// </summary>
    /// <returns></returns>
    public override List<Material> GetWallMaterial(CS.Data.Left.ProduceItemData data = null)
    {
        // Collects the inside-face material of every active WallInfo in the scene, not only walls
        // built by this instance. Reading .material gives each renderer its own copy on first
        // access.
        List<Material> listMate = new List<Material>();
        WallInfo[] info = GameObject.FindObjectsOfType<WallInfo>();
        for (int i = 0; i < info.Length; i++)
        {
            listMate.Add(info[i].insidePlane.GetComponent<MeshRenderer>().material);
        }
        return listMate;
    }
    /// <summary>
    /// 获取墙内顶点
    /// </summary>
    /// <returns></returns>
    public override List<Vector3> GetWallInsidePoint()
    {
        // Reads each corner Transform's current world position, so the values follow walls that
        // were moved or re-centred after building, one point per wall in build order.
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < this.WallInsidePoint.Count; i++)
        {
            list.Add(this.WallInsidePoint[i].position);
        }
        return list;
    }
    public override void Empty()
    {
        // Destroy is deferred to the end of the frame, while the list entries are removed at once.
        while (listPlan.Count > 0)
        {
            GameObject.Destroy(listPlan[0]);
            listPlan.RemoveAt(0);
        }
        while (listCylinder.Count > 0)
        {
            GameObject.Destroy(listCylinder[0]);
            listCylinder.RemoveAt(0);
        }

        // The inside faces are children of walls already destroyed above, so this mainly clears
        // the references.
        while (listSide.Count > 0)
        {
            GameObject.Destroy(listSide[0]);
            listSide.RemoveAt(0);
        }
        if (root != null)
        {
            GameObject.Destroy(root);
        }
        // The ceiling's material went with it; the next room's ceiling gives its own.
        ceilingMate = null;
        // floorMate is not reset, so the next SetFloorMaterial skips its first-call lookup; the
        // vertical plane is left as it is.
        WallInsidePoint.Clear();
    }
}
