/*
 * Builds a walled room from a list of outline points and places product models inside it.
 * CreateSpaces turns the points into walls, a floor and a ceiling through a SpaceManager, applies
 * default materials from config and records the root, sizes and heights in the RoomInfo singleton.
 * Scene3D places items on the floor, in walls or in the ceiling. Items that cut into a surface add
 * their box cube to the WallInfo or CeilingInfo boxCube list. The surface mesh is then rebuilt and
 * every box in that list is subtracted from it. Creator and then InitializeData must run before
 * Scene3D places anything, because placement reads RoomInfo.Root, RoomInfo.WallInfo, Length, Width
 * and FloorHigth.
 */
using System.Collections.Generic;
using UnityEngine;
using CS.Data;
using CS.Data.Left;
using CS.Drag;
using CS.Space.Info;
using CS.UI.Left.Count;
using CS.BRATALIN.camera;
using CS.BRATALIN.Draw;
using BRATALIN.Tools;
using DevelopEngine;

namespace CS.CreateSpace.Space
{
    /// <summary>
    /// Singleton that owns room generation and the room-wide queries (inside test, length, farthest
    /// point). Scene3D reaches its spaceMan through MonoSingleton&lt;CreateSpaces&gt;.Instance.
    /// </summary>
    public class CreateSpaces : MonoSingleton<CreateSpaces>
    {
        /// <summary>
        /// Mesh builder for walls, floor and ceiling. It is set to a CreateMesh in Awake, and
        /// CeilingBurrow uses it again to redraw the ceiling.
        /// </summary>
        public SpaceManager spaceMan;
        private GameObject rootSpace;
        /// <summary>
        /// Ceiling-tagged objects, filled in InitializeData.
        /// </summary>
        private GameObject[] ceiling;
        private List<Vector3> spaceInsidePoint = new List<Vector3>();
        /*空间内墙底边点*/
        private WallInfo[] info;
        /// <summary>
        /// Wall thickness read from config in Awake. It is passed to PointToWallPoint and copied
        /// into RoomInfo.
        /// </summary>
        private float wallWidth;
        private RoomPointConvert pointConvert;
        private float roomHeight;

        /// <summary>
        /// 初始化数据
        /// </summary>
        void Awake()
        {
            // Creating the builder and converter here means Creator must not be called before
            // Awake has run.
            spaceMan = new CreateMesh();
            pointConvert = new RoomPointConvert();
            wallWidth = ConfigData.instance.GetFloat("room", "width");
            // The height is read before any wall is built, and GenerateSpace passes it to
            // SetSpaceHigh ahead of CreateWall.
            roomHeight = ConfigData.instance.GetFloat("room", "higth");
            RoomInfo.instance.Higth = roomHeight;
            RoomInfo.instance.WallWidth = wallWidth;
        }

        /// <summary>
        /// 根。地面。方柱三级目录
        /// </summary>
        public GameObject Creator(List<Vector3> posInfo)
        {
            // Clears the builder's previous room before a new one is generated.
            spaceMan.Empty();
            // Because the reference is cleared just before the check, the block below always runs,
            // and each call makes a fresh "Room" root object.
            rootSpace = null;
            if (rootSpace == null)
            {
                rootSpace = new GameObject();
                rootSpace.name = "Room";

                RoomInfo.instance.Root = rootSpace;
            }
            // Resets the scene counter before the new room's objects are created.
            SceneManager.Instance.EmptyNum();
            // GetPoleDistance measures from rootSpace, so the room must be generated before the
            // distance is computed.
            GenerateSpace(posInfo);
            RoomInfo.instance.PoleDistance = GetPoleDistance(posInfo);
            return rootSpace;
        }

        /// <summary>
        /// 生成关系
        /// </summary>
        private void GenerateSpace(List<Vector3> posInfo)
        {
            // The height is set first so that the walls created next get it.
            spaceMan.SetSpaceHigh(roomHeight);
            // Turns the outline points into per-wall point lists offset by the wall thickness. The
            // floor outline is then taken from those wall points.
            List<List<Vector3>> wallPoints = pointConvert.PointToWallPoint(posInfo, wallWidth);
            spaceMan.CreateWall(wallPoints);
            List<Vector3> floorPoint = pointConvert.GetOutsidePoint(wallPoints);
            spaceMan.CreateFloor(floorPoint);
            // The ceiling uses the same outline as the floor.
            spaceMan.CreatorCeiling(floorPoint);
            // Parents the generated meshes under the new root. Materials are applied only after
            // this, once all three surfaces exist.
            spaceMan.SetRoot(rootSpace.transform);
            DefaultMaterial();
        }

        /// <summary>
        /// 设置默认材质
        /// </summary>
        private void DefaultMaterial()
        {
            // One ProduceItemData is filled in turn for floor, wall and ceiling. All three use the
            // same material package key and differ only in the model key.
            ProduceItemData item = new ProduceItemData();
            item.model = ConfigData.instance.GetString("matrial", "floor");
            item.produceType = ConfigData.instance.GetString("matrial", "package");
            spaceMan.SetFloorMaterial(item);
            item.model = ConfigData.instance.GetString("matrial", "wall");
            item.produceType = ConfigData.instance.GetString("matrial", "package");
            spaceMan.SetWallMaterial(item);
            item.model = ConfigData.instance.GetString("matrial", "ceiling");
            item.produceType = ConfigData.instance.GetString("matrial", "package");
            spaceMan.SetCeilingMaterial(item);
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void InitializeData()
        {
            // Hides the walls' upward planes before wall data is collected.
            SetWallUpwardPlane(false);
            ceiling = new GameObject[0];
            ceiling = GameObject.FindGameObjectsWithTag(SceneInfo.ceilingTag);
            SelectModeDataDictionary.Instance.saveState = true;
            SceneManager.Instance.StartTime();
            // Collects every WallInfo in the scene. RoomInfo.WallInfo stored here is what
            // Scene3D.GetInside searches, so items cannot be added to walls before this runs.
            info = FindObjectsOfType<WallInfo>();
            RoomInfo.instance.WallInfo = info;
            SeeWall.Instance.GetWall();
            SeeWall.Instance.GetWallPosition(info);
            // Inner wall points drive both SpaceOutside and the room size. For example, inner x
            // values of -2, 3 and 1 give a Length of 5.
            spaceInsidePoint = spaceMan.GetWallInsidePoint();
            RoomInfo.instance.Length = GetRoomLength(spaceInsidePoint, 'x');
            RoomInfo.instance.Width = GetRoomLength(spaceInsidePoint, 'z');
            // Expects a floor-tagged object and a CeilingInfo to exist, since their positions are
            // read with no null check.
            RoomInfo.instance.FloorHigth = GameObject.FindGameObjectWithTag(SceneInfo.floorTag).transform.position.y;
            RoomInfo.instance.CeilingHigth = Object.FindObjectOfType<CeilingInfo>().ceiling.transform.position.y;
        }
        #region MyRegion

        /// <summary>
        /// 修改材质
        /// </summary>
        public void SetMaterial(GameObject target, ProduceItemData data)
        {
            // Floor and ceiling materials go through the builder. A wall changes only the clicked
            // renderer, whose material instance is tinted light grey before the textures are
            // applied. Any other tag is ignored.
            if (target.tag == SceneInfo.floorTag)
            {
                spaceMan.SetFloorMaterial(data);
            }
            else if (target.tag == SceneInfo.ceilingTag)
            {
                spaceMan.SetCeilingMaterial(data);
            }
            else if (target.tag == SceneInfo.wallTag)
            {
                Material material = target.GetComponent<MeshRenderer>().material;
                material.color = new Color(0.7843f, 0.7843f, 0.7843f);
                CommentData.Instance.SetMaterialAllTexture(material, data);
            }
        }

        /// <summary>
        /// 获得空间当中距离极点最远的距离
        /// </summary>
        private float GetPoleDistance(List<Vector3> pointList)
        {
            // Starts from the first point, so the list must not be empty. The root of a new
            // GameObject sits at the world origin. For example, points (3,0,4) and (1,0,1) give 5.
            float distance = Vector3.Distance(pointList[0], rootSpace.transform.position);
            for (int i = 1; i < pointList.Count; i++)
            {
                float tempDis = Vector3.Distance(pointList[i], rootSpace.transform.position);
                // Keeps the largest distance; equal distances leave the value unchanged.
                if (distance < tempDis)
                {
                    distance = tempDis;
                }
            }
            return distance;
        }

        /// <summary>
        /// 隐藏或者显示行走模式下的顶面
        /// </summary>
        public void SetWallUpPlane(bool show)
        {
            // Toggles the upPlane of every WallInfo in the scene. SetWallUpwardPlane does the same
            // for upwardPlane, and SetCeilingShow drives the two in opposite states.
            WallInfo[] info = FindObjectsOfType<WallInfo>();
            foreach (var item in info)
            {
                item.upPlane.SetActive(show);
            }
        }

        public void SetWallUpwardPlane(bool show)
        {
            WallInfo[] info = FindObjectsOfType<WallInfo>();
            foreach (var item in info)
            {
                item.upwardPlane.SetActive(show);
            }
        }


        /// <summary>
        /// 隐藏或者显示吊顶
        /// </summary>
        public void SetCeilingShow(bool show)
        {
            if (show)
            {
                // Each layer is one bit of the mask, and ~ leaves every layer visible except the
                // ones listed. When shown, only the scene UI layer is culled.
                Camera.main.cullingMask = ~(1 << SceneInfo.sceneUILauer);
            }
            else
            {
                // Shift binds tighter than |, so both the ceiling layer bit and the scene UI layer
                // bit are cleared, which also hides the ceiling.
                Camera.main.cullingMask = ~(1 << SceneInfo.ceilingLayer | 1 << SceneInfo.sceneUILauer);
            }
            SetWallUpPlane(show);//显示越界墙
            SetWallUpwardPlane(!show);
        }

        /// <summary>
        /// 俯视模式下判断位置
        /// </summary>
        public bool SpaceOutside(Vector3 currPosition)
        {

            //获得墙壁内部的坐标
            Vector3[] pointArray = new Vector3[spaceInsidePoint.Count];
            // Maps the floor plane (x, z) onto the XY plane that OutPolygonXY works in. The inner
            // wall points get the same mapping below. The list comes from InitializeData, so it is
            // empty before that call.
            Vector3 pos = new Vector3(currPosition.x, currPosition.z, 0);
            for (int i = 0; i < spaceInsidePoint.Count; i++)
            {
                pointArray[i] = new Vector3(spaceInsidePoint[i].x, spaceInsidePoint[i].z, 0);
            }
            return PositionHelp.OutPolygonXY(pointArray, pos);
        }

        /// <summary>
        /// 获得房间长度和宽度
        /// </summary>
        public float GetRoomLength(List<Vector3> pointList, char axial)
        {
            float[] vertices = new float[pointList.Count];
            for (int i = 0; i < pointList.Count; i++)
            {
                // Only 'x', 'y' and 'z' pick a coordinate. Any other character leaves every entry
                // 0, so the result is 0.
                switch (axial)
                {
                    case 'x':
                        vertices[i] = pointList[i].x;
                        break;
                    case 'y':
                        vertices[i] = pointList[i].y;
                        break;
                    case 'z':
                        vertices[i] = pointList[i].z;
                        break;
                    default:
                        break;
                }
            }
            float max = MathfTools.instance.GetMaxValue(vertices);
            float min = MathfTools.instance.GetMinValue(vertices);
            // Extent along the chosen axis, as the largest value minus the smallest.
            return max - min;
        }
        #endregion
    }
    /// <summary>
    /// Places, copies and deletes product models in the room and cuts their openings into wall and
    /// ceiling meshes. It also keeps the room-wide count of windows cut into walls.
    /// </summary>
    public class Scene3D
    {
        private Material cubeMate;
        /// <summary>
        /// 当前房间的窗户数量；
        /// </summary>
        private float currWindowNum = 0;
        private CS.UI.Logic.ItemSizeLogic sizeLogic = new CS.UI.Logic.ItemSizeLogic();

        private float dooHheigth = 2;
        private DrawMesh drawmesh = new DrawMesh();

        /// <summary>
        /// 在场景中生成模型
        /// </summary>
        public void GenertedEntity(ProduceItemData data)
        {
            if (data == null) { return; }
            // InstanModel returns the model root at [0] and its box cube at [1]. Every placement
            // method stops silently when fewer than two entries come back or the cube is missing.
            GameObject[] objArray = SelectModel.Instance.InstanModel(data);
            if (objArray == null || objArray.Length < 2) { return; }
            if (objArray[1] == null) { return; }
            Vector3 temp = objArray[1].GetComponent<MeshFilter>().mesh.bounds.size;
            objArray[0].transform.localScale = data.scale;
            // The mesh bounds are stored with y and z swapped. For example, bounds (1, 2, 3)
            // become meshSize (1, 3, 2). The wall and ceiling methods keep the same convention.
            data.meshSize = new Vector3(temp.x, temp.z, temp.y);
            data.go = objArray[0];
            // The box cube is made transparent, so only the model itself shows.
            objArray[1].GetComponent<MeshRenderer>().material = CommentData.Instance.cubeTransparency;
            PositionHelp.AddLayerAll(objArray[0].transform, SceneInfo.dragLayer);
            objArray[0].AddComponent<ItemData>().data = data;
            // A position that is not yet fixed is treated as a floor point and lifted by half the
            // model's height. A fixed position is used as is.
            if (!data.surePosition)
            {
                objArray[0].transform.position = AdjustmentPos(objArray[0], data.position);
            }
            else
            {
                objArray[0].transform.position = data.position;
            }
            objArray[0].transform.rotation = Quaternion.Euler(data.rotate);
            objArray[0].transform.parent = RoomInfo.instance.Root.transform;
            if (data.textList.Count > 0)
            {
                SelectModel.Instance.ChangeModelTex(objArray[0], data);
            }
            if (data.tag == SceneInfo.floorTag)
            {
                // Floor items are registered with PickerView. CountManager is told about every
                // placed item.
                PickerView.Instance.targetObj.Add(objArray[0]);
            }
            CountManager.Instance.ItemData = data;
            CountManager.Instance.addProduce(true);
        }

        /// <summary>
        /// 赋值场景三维模型
        /// </summary>
        public void CopyEntity(ProduceItemData data)
        {
            if (data == null) { return; }
            // Clones the existing scene object at the stored position and rotation. data.go is
            // then pointed at the clone.
            GameObject go = Object.Instantiate(data.go, data.position, Quaternion.Euler(data.rotate)) as GameObject;
            go.transform.parent = RoomInfo.instance.Root.transform;
            data.go = go;
            // The data is read from the clone's ItemData component, which then takes the source's
            // idCode.
            ProduceItemData itemData = go.GetComponent<ItemData>().data;
            itemData.idCode = data.idCode;
            // A copied ceiling-implant model adds its box child to the ceiling's cut list and the
            // ceiling is rebuilt. This way the copy gets its own opening.
            if (data.tag == SceneInfo.ceilingTag && data.modelType == ModelType.IMPLANT)
            {
                Object.FindObjectOfType<CeilingInfo>().boxCube.Add(go.transform.FindChild(SceneInfo.boxName).gameObject);
                CeilingBurrow();
            }
            if (!PickerView.Instance.targetObj.Contains(go) && data.tag == SceneInfo.floorTag)
            {
                PickerView.Instance.targetObj.Add(go);
            }
            CountManager.Instance.ItemData = itemData;
            CountManager.Instance.addProduce(true);
        }

        /// <summary>
        /// 赋值墙壁中的模型
        /// </summary>
        public void CopyWallModel(GameObject currWall, ProduceItemData data)
        {
            if (data == null) { return; }
            if (data.modelType == ModelType.TOGROUNDWINDOW || data.modelType == ModelType.WINDOW)
            {
                // Refuses a new window once the count has reached the limit. For example, with
                // WindowNum 4 the counts 0 to 3 pass and 4 shows the prompt.
                if (currWindowNum > CommentData.Instance.WindowNum - 1)
                {
                    MessageTool.Prompted("当前房间的窗户已经超出限制");
                    return;
                }
            }
            // Unlike AddWallItem, currWall here is the wall object carrying WallInfo itself, and
            // the item keeps its stored position and rotation.
            WallInfo wallInfo = currWall.GetComponent<WallInfo>();
            GameObject[] objArray = SelectModel.Instance.InstanModel(data);
            if (objArray == null || objArray.Length < 2) { return; }
            if (objArray[1] == null) { return; }
            GameObject root = objArray[0];
            GameObject cube = objArray[1];
            data.go = root;
            cube.GetComponent<MeshRenderer>().material = CommentData.Instance.cubeTransparency;
            data.belongWall = currWall;
            wallInfo.wallItem.Add(root);
            root.transform.parent = currWall.transform;
            root.AddComponent<ItemData>().data = data;
            PositionHelp.AddLayerAll(root.transform, wallInfo.currLayer);
            Vector3 meshSize = cube.GetComponent<MeshFilter>().mesh.bounds.size;
            data.meshSize = new Vector3(meshSize.x, meshSize.z, meshSize.y);
            root.transform.position = data.position;
            root.transform.rotation = Quaternion.Euler(data.rotate);
            //如果显示顶面。或者在墙中就要挖洞
            if (data.depth)
            {
                // The cube keeps its world x and z scale. Its local y becomes 0.25 divided by the
                // mesh height, so with bounds y of 0.5 the local y is 0.5.
                Vector3 meshSmap = cube.GetComponent<MeshFilter>().mesh.bounds.size;
                Vector3 currScale = cube.transform.lossyScale;
                cube.transform.localScale = new Vector3(currScale.x, 0.25f / meshSmap.y, currScale.z);
                // Depth items join the wall's cut list, and only they count towards the window
                // limit.
                wallInfo.boxCube.Add(cube.transform);
                if (data.modelType == ModelType.WINDOW || data.modelType == ModelType.TOGROUNDWINDOW)
                {
                    wallInfo.windowNum++;
                    currWindowNum++;
                }
                root.transform.localScale = data.scale;
                // The wall is re-cut right away only while its upPlane is shown. Otherwise the box
                // waits in boxCube for the next RestartBurrow.
                if (wallInfo.upPlane.activeSelf)
                {
                    RestartBurrow(currWall, data);
                }
            }
            else
            {
                root.transform.localScale = data.scale;
            }
            CountManager.Instance.ItemData = data;
            CountManager.Instance.addProduce(true);
        }

        /// <summary>
        /// 在墙壁中添加模型
        /// </summary>
        public void AddWallItem(ProduceItemData data)
        {
            if (data == null) { return; }
            if (data.modelType == ModelType.TOGROUNDWINDOW || data.modelType == ModelType.WINDOW)
            {
                if (currWindowNum > CommentData.Instance.WindowNum - 1)
                {
                    MessageTool.Prompted("当前房间的窗户已经超出限制");
                    return;
                }
            }
            // Finds the wall whose base segment lies nearest the drop point. GetInside returns the
            // inside plane, whose parent holds the WallInfo and becomes the item's parent.
            GameObject currWall = GetInside(data.position);
            WallInfo wallInfo = currWall.transform.parent.GetComponent<WallInfo>();
            GameObject[] objArray = SelectModel.Instance.InstanModel(data);
            if (objArray == null || objArray.Length < 2) { return; }
            if (objArray[1] == null) { return; }
            GameObject root = objArray[0];
            GameObject cube = objArray[1];
            data.go = root;
            Vector3 meshSize = cube.GetComponent<MeshFilter>().mesh.bounds.size;
            cube.GetComponent<MeshRenderer>().material = CommentData.Instance.cubeTransparency;
            data.meshSize = new Vector3(meshSize.x, meshSize.z, meshSize.y);
            data.belongWall = currWall.transform.parent.gameObject;
            wallInfo.wallItem.Add(root);
            root.transform.parent = currWall.transform.parent;
            // The wall normal and centre line are computed once and then cached on the WallInfo
            // for later items.
            if (wallInfo.normal == null)
            {
                wallInfo.normal = PositionHelp.GetNormal(wallInfo.insidePlane
                    .GetComponent<MeshFilter>()
                    .mesh.vertices);
            }
            if (wallInfo.line == null)//获得墙壁线段
            {
                wallInfo.line = GetWallLine(wallInfo.wallPoint, currWall.transform.parent.position);
            }
            // An item too long for the wall is either shrunk or destroyed. When it is destroyed,
            // it is taken back out of wallItem and nothing further is done.
            if (WallModelAstrict(currWall, wallInfo.line, root, data)) { wallInfo.wallItem.Remove(root); return; }
            root.AddComponent<ItemData>().data = data;
            // Faces the model along the wall normal. It then snaps the position onto the wall's
            // centre line and keeps the height.
            root.transform.rotation = Quaternion.LookRotation(wallInfo.normal.Value);//旋转模型
            data.position = GetWallCenter(wallInfo.line, data.position);//获得墙壁中的投影点
            root.transform.localScale = data.scale;
            PositionHelp.AddLayerAll(root.transform, wallInfo.currLayer);
            if (data.depth)
            {
                if (!data.surePosition)
                {
                    // Unless the position is fixed, doors and windows get a standard height from
                    // the floor.
                    SetHeigth(data);
                }
                root.transform.position = data.position;
                wallInfo.boxCube.Add(cube.transform);
                if (data.modelType == ModelType.WINDOW || data.modelType == ModelType.TOGROUNDWINDOW)
                {
                    wallInfo.windowNum++;
                    currWindowNum++;
                }
                Vector3 initScale = Vector3.one;
                // The y term multiplies the scale by the raw mesh bounds y. The cube's local y is
                // then set to 0.27 over that product. For example, a scale y of 1 with bounds y
                // 0.1 gives 2.7.
                Vector3 meshScale = new Vector3(data.scale.x * data.meshSize.x, data.scale.y * meshSize.y, data.scale.z * meshSize.z);
                initScale.y = 0.27f / meshScale.y;
                cube.transform.localScale = initScale;
                // The new cube is in boxCube by now, so the rebuild cuts its opening together with
                // all the earlier ones.
                RestartBurrow(currWall.transform.parent.gameObject, data);
            }
            else
            {
                // A surface item is pushed out of the centre line by half its depth plus the wall
                // thickness. For example, a meshSize.z of 0.4 with a WallWidth of 0.2 moves it 0.4
                // along its own forward axis, which is the wall normal.
                float width = data.meshSize.z / 2 + RoomInfo.instance.WallWidth;
                if (wallInfo.upwardPlane.activeSelf && !data.surePosition)
                {
                    SetHeigth(data);
                }
                root.transform.position = data.position;
                root.transform.Translate(Vector3.forward * width, UnityEngine.Space.Self);
            }
            CountManager.Instance.ItemData = data;
            CountManager.Instance.addProduce(true);
        }
        /// <summary>
        /// 墙壁内的模型大小限制
        /// </summary>
        private bool WallModelAstrict(GameObject wall, Line line, GameObject model, ProduceItemData data)
        {
            // Wall length is measured along the centre line on the floor plane.
            float lenth = Vector2.Distance(line.origin, line.terminal);
            // Checks the model's width against the wall length minus a 0.2 margin. For example, on
            // a 3-long wall a 2.9-wide model gets scale x of 3*0.95/2.9 ≈ 0.98 and moves to the
            // wall's position. On a 1.5-long wall a 1.4-wide model is rejected, because walls of 2
            // or less are never scaled into.
            if (data.meshSize.x > lenth - 0.2f)
            {
                if (lenth > 2f)
                {
                    // Keeps the model's current world y and z scale and replaces only x.
                    Vector3 temp = model.transform.lossyScale;
                    temp.x = lenth * 0.95f / data.meshSize.x;
                    data.scale = temp;
                    data.position = wall.transform.position;
                }
                else
                {
                    MessageTool.Prompted("当前墙壁不能容纳该模型");
                    Object.Destroy(model);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加天花板中的模型
        /// </summary>
        public void AddCeilingModel(ProduceItemData data)
        {
            if (data == null) { return; }
            GameObject[] objArray = SelectModel.Instance.InstanModel(data);
            if (objArray == null || objArray.Length < 2) { return; }
            if (objArray[1] == null) { return; }
            GameObject go = objArray[0];
            GameObject cube = objArray[1];
            go.transform.rotation = Quaternion.Euler(data.rotate);
            go.transform.localScale = data.scale;
            Vector3 temp = cube.GetComponent<MeshFilter>().mesh.bounds.size;
            Vector3 cubeMeshSier = new Vector3(temp.x, temp.z, temp.y);
            data.meshSize = cubeMeshSier;
            data.go = go;
            PositionHelp.AddLayerAll(go.transform, SceneInfo.ceilingLayer);
            go.transform.parent = RoomInfo.instance.Root.transform;
            cube.GetComponent<MeshRenderer>().material = CommentData.Instance.cubeTransparency;
            Vector3 currCeilingPos = Object.FindObjectOfType<CeilingInfo>().ceiling.transform.position;
            // An environment ceiling is centred on x = 0, z = 0 and marked editable. Any axis
            // wider than the room is scaled to fit. For example, a 5-wide model in a room of
            // Length 4 gets scale x 0.8. It is then stored as the room's SuspendedCeiling.
            if (data.produceType == "environment")
            {
                data.position = new Vector3(0, data.position.y, 0);
                data.isEdit = true;
                Vector3 currScale = go.transform.lossyScale;
                if (cubeMeshSier.x > RoomInfo.instance.Length)
                {
                    currScale.x = RoomInfo.instance.Length / cubeMeshSier.x;
                }
                if (cubeMeshSier.z > RoomInfo.instance.Width)
                {
                    currScale.z = RoomInfo.instance.Width / cubeMeshSier.z;
                }
                go.transform.localScale = currScale;
                RoomInfo.instance.SuspendedCeiling = go;
            }
            //天花板中当前天花板的y坐标加上缩放之后的模型的高的一半 再加上模型本身的偏移量
            if (data.modelType == ModelType.IMPLANT)
            {
                if (!data.surePosition)
                {
                    // An implant sits on the ceiling plane with 0.01 of it below the plane. For
                    // example, a ceiling at 2.8 with scaled height 0.2 gives y = 2.89, and the box
                    // cube then cuts the opening.
                    data.position.y = currCeilingPos.y + (go.transform.lossyScale.y
                        * data.meshSize.y / 2 - 0.01f);
                    go.transform.position = data.position;
                }
                else
                {
                    go.transform.position = data.position;
                }
                CeilingInfo ceilInfo = Object.FindObjectOfType<CeilingInfo>();
                ceilInfo.boxCube.Add(cube);
                CeilingBurrow();
            }
            else if (data.modelType == ModelType.SUSPEND)
            {
                if (!data.surePosition)
                {
                    // A suspended model hangs with its top on the ceiling plane. With the same
                    // numbers it sits at y = 2.7, and no opening is cut.
                    data.position.y = currCeilingPos.y - go.transform.lossyScale.y * data.meshSize.y / 2;
                    go.transform.position = data.position;
                }
                else
                {
                    go.transform.position = data.position;
                }
            }
            go.AddComponent<ItemData>().data = data;
            CountManager.Instance.ItemData = data;
            CountManager.Instance.addProduce(true);
        }


        /// <summary>
        /// 重绘挖洞
        /// </summary>
        public void RestartBurrow(GameObject currWall, ProduceItemData data)
        {
            // Walls without WallInfo are skipped. The wall needs at least four points in
            // pointList, because the planes are rebuilt from its corners.
            if (currWall == null) { return; }
            if (currWall.GetComponent<WallInfo>() == null) { return; }
            WallInfo wallInfo = currWall.GetComponent<WallInfo>();
            // Both faces are rebuilt whole from the corner points, and the cut list is subtracted
            // from each. Because every box in boxCube is cut again each time, no opening is lost
            // when a surface is redrawn.
            GameObject insidePlane = CreateWallInside(wallInfo.pointList, wallInfo.insidePlane);
            GameObject outSidePlane = CretaeWallOutside(wallInfo.pointList, wallInfo.outerPlane);
            // The normal is read from the fresh plane before any cut changes its vertices.
            Vector3 normal = PositionHelp.GetNormal(insidePlane.GetComponent<MeshFilter>().mesh.vertices);
            insidePlane.name = wallInfo.insidePlane.name;
            for (int i = 0; i < wallInfo.boxCube.Count; i++)
            {
                Burrow(insidePlane.transform, wallInfo.boxCube[i]);//挖洞
                Burrow(outSidePlane.transform, wallInfo.boxCube[i]);//挖洞
            }
            // The old planes are destroyed only after the new ones have been cut. The WallInfo
            // references then move to the new planes, so later calls work on the latest mesh.
            Object.Destroy(wallInfo.outerPlane.gameObject);
            Object.Destroy(wallInfo.insidePlane.gameObject);
            wallInfo.insidePlane = insidePlane.transform;
            wallInfo.outerPlane = outSidePlane.transform;
            SetNormal(insidePlane.transform, normal);
            // SeeWall reloads its wall list after the planes are replaced.
            SeeWall.Instance.GetWall();
        }


        /// <summary>
        /// 设置墙壁法线方向
        /// </summary>
        private void SetNormal(Transform target, Vector3 nor)
        {
            Mesh mesh = target.GetComponent<MeshFilter>().mesh;
            // Fills an array as long as the vertex list with Vector3.up and assigns it as the mesh
            // normals.
            Vector3[] nors = new Vector3[mesh.vertices.Length];
            for (int i = 0; i < nors.Length; i++)
            {
                nors[i] = Vector3.up;
            }
            mesh.normals = nors;
        }

        /// <summary>
        /// 重绘挖洞用的墙内面
        /// </summary>
        private GameObject CreateWallInside(List<Vector3> point, Transform inside)
        {
            // Corners 1 and 0 give the inside face, and corners 3 and 2 give the outside face in
            // CretaeWallOutside.
            GameObject InsidePlane = CreateQuad(point[1], point[0], inside);
            InsidePlane.tag = SceneInfo.wallTag;
            return InsidePlane;
        }

        /// <summary>
        /// 重绘挖洞用的外墙面
        /// </summary>
        private GameObject CretaeWallOutside(List<Vector3> point, Transform outside)
        {
            GameObject OutsidePlane = CreateQuad(point[3], point[2], outside);
            OutsidePlane.name = "outside";
            OutsidePlane.tag = SceneInfo.outWallPlaneTag;
            return OutsidePlane;
        }



        /// <summary>
        /// 根据两个点生成墙面
        /// </summary>
        private GameObject CreateQuad(Vector3 startPoint, Vector3 endPoint, Transform obj)
        {
            // The new quad takes the old plane's material, position and parent, with the height
            // from RoomInfo.Higth. It gets a MeshCollider and a kinematic Rigidbody on the wall
            // layer, so it can still be picked.
            Material wallMaterial = obj.GetComponent<MeshRenderer>().material;
            GameObject plane = drawmesh.CreateQuad(startPoint, endPoint, RoomInfo.instance.Higth, wallMaterial);
            plane.transform.position = obj.position;
            plane.transform.parent = obj.parent;
            plane.layer = SceneInfo.wallLayer;
            plane.AddComponent<MeshCollider>();
            plane.AddComponent<Rigidbody>().isKinematic = true;
            return plane;
        }

        /// <summary>
        /// 天花板挖洞
        /// </summary>
        public void CeilingBurrow()
        {
            // Does nothing when no ceiling is shown.
            if (Object.FindObjectOfType<CeilingInfo>() == null) { return; }//天花板不显示时
            CeilingInfo ceilingInfo = Object.FindObjectOfType<CeilingInfo>();//天花板原来的显示类
            // Redraws the ceiling from its stored outline, which yields a new object carrying its
            // own CeilingInfo.
            GameObject ceilingObj = MonoSingleton<CreateSpaces>.Instance.spaceMan.CreatorCeiling(ceilingInfo.PointList);//重绘天花板
            ceilingObj.transform.parent = ceilingInfo.transform.parent.transform;
            ceilingObj.transform.position = ceilingInfo.transform.position;
            Material m = ceilingInfo.ceiling.GetComponent<MeshRenderer>().material;
            Vector2 CeilingTileUV = m.mainTextureScale;
            CeilingInfo NewCeilingInfo = ceilingObj.GetComponent<CeilingInfo>();
            // The new ceiling takes over the same box list, so earlier implants are cut again.
            NewCeilingInfo.boxCube = ceilingInfo.boxCube;
            //将重绘天花板的材质球赋值
            Material newMaterial = NewCeilingInfo.ceiling.GetComponent<MeshRenderer>().material = m;
            newMaterial.mainTextureScale = CeilingTileUV;
            newMaterial.mainTexture = ceilingInfo.ceiling.GetComponent<MeshRenderer>().material.mainTexture;
            for (int i = 0; i < ceilingInfo.boxCube.Count; i++)
            {
                Burrow(NewCeilingInfo.ceiling.transform, NewCeilingInfo.boxCube[i].transform);
            }
            // The old ceiling is removed only after the new one has been cut.
            Object.Destroy(ceilingInfo.gameObject);
        }

        /// <summary>
        /// 地面模型y坐标矫正
        /// </summary>
        private Vector3 AdjustmentPos(GameObject go, Vector3 pos)
        {
            if (go == null) { return Vector3.zero; }
            // Raises the point by half of the model's initial height from ItemSizeLogic, so the
            // model rests on the floor instead of being centred on it. A missing object returns
            // Vector3.zero.
            Vector3 currPos = new Vector3(pos.x, pos.y + sizeLogic.GetInitScale(go.transform).y / 2, pos.z);
            return currPos;
        }

        /// <summary>
        /// 删除三维模型
        /// </summary>
        public void DeleteModel(ProduceItemData itemData)
        {
            if ((itemData.modelType == ModelType.WINDOW || itemData.modelType == ModelType.TOGROUNDWINDOW) && itemData.depth)
            {
                // Only windows cut into the wall were counted.
                currWindowNum--;
            }
            // Drops the record, destroys the scene object and then unloads assets that nothing
            // references anymore.
            SelectModeDataDictionary.Instance.removeModeData(itemData);
            Object.Destroy(itemData.go);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// A floor-standing window or a door gets its centre at floor height plus half its height,
        /// so its bottom touches the floor. A window or decoration goes 1 unit higher. For example,
        /// with the floor at 0 and meshSize.y 1.2 that is 0.6 and 1.6. Other items keep their y.
        /// </summary>
        private void SetHeigth(ProduceItemData data)
        {
            float floorHeigth = RoomInfo.instance.FloorHigth + data.meshSize.y / 2;
            if (data.modelType == ModelType.TOGROUNDWINDOW || data.modelType == ModelType.DOOR)
            {
                data.position = new Vector3(data.position.x, floorHeigth, data.position.z);
            }
            else if (data.modelType == ModelType.WINDOW || data.produceType == "decoration")
            {
                data.position = new Vector3(data.position.x, floorHeigth + 1, data.position.z);
            }
        }


        /// <summary>
        /// 通过获得挖洞的方块模型来copy方块
        /// </summary>
        /// <param name="target">挖洞的方块</param>
        /// <returns>返回GameObject</returns>
        private GameObject CopyCube(GameObject target, Vector3 rotate, Vector3 meshSize)
        {
            // Clones the cut box under the same parent and makes it slightly thinner in y, while
            // the target shrinks in x and z. Subtracting the target from the clone then leaves a
            // thin hollow frame with the default material.
            GameObject cube = Object.Instantiate(target);
            cube.name = "cube";
            cube.transform.parent = target.transform.parent;
            Vector3 temp = cube.transform.lossyScale;
            cube.transform.localScale = new Vector3(temp.x, temp.y - 0.02f / meshSize.y, temp.z);
            target.transform.localScale = new Vector3(temp.x - 0.05f / meshSize.x, temp.y, temp.z - 0.05f / meshSize.z);
            cube.transform.position = target.transform.position;
            cube.transform.localRotation = target.transform.localRotation;
            cube.GetComponent<MeshRenderer>().material = CommentData.Instance.cubeDefault;
            Burrow(cube.transform, target.transform);
            return cube;
        }
        public void emptyNum ()
        {
        // Resets the window count, which lets windows be added up to the limit again.
        currWindowNum = 0;
        }

        /// <summary>
        /// 获得墙壁中投影点
        /// </summary>
        public Vector3 GetWallCenter(Line line, Vector3 point)
        {
            // Projects the point's floor position onto the wall line and keeps the original
            // height.
            Vector2 pt = new Vector2(point.x, point.z);
            pt = LineAndPoint.GetProjectivePoint(line.origin, line.terminal, pt);
            return new Vector3(pt.x, point.y, pt.y);
        }


        /// <summary>
        /// 获得墙壁线段
        /// </summary>
        public Line GetWallLine(List<Transform> pointArray, Vector3 center)
        {
            // Any wall without exactly four corner points gets null.
            if (pointArray.Count != 4)
            {
                return null;
            }
            Line line = new Line();
            Vector3 temp;
            // The midpoint of corners 0 and 3 and the midpoint of corners 2 and 1 form the wall's
            // centre line across its thickness.
            temp = (pointArray[0].position + pointArray[3].position) / 2;
            line.origin = new Vector2(temp.x, temp.z);
            temp = (pointArray[2].position + pointArray[1].position) / 2;
            line.terminal = new Vector2(temp.x, temp.z);
            return line;
        }

        public GameObject GetInside(Vector3 point)
        {
            Vector2 p = new Vector2(point.x, point.z);
            WallInfo[] info = RoomInfo.instance.WallInfo;
            int index = 0;
            // Starts from the first wall, so RoomInfo.WallInfo must hold at least one wall. Each
            // wall's segment from wallPoint[0] to wallPoint[1] is compared, and on a tie the
            // earlier wall wins because the test is strict.
            Vector2 origin = new Vector2(info[0].wallPoint[0].position.x, info[0].wallPoint[0].position.z);
            Vector2 terminal = new Vector2(info[0].wallPoint[1].position.x, info[0].wallPoint[1].position.z);
            float minDis = LineAndPoint.GetMinDistance(origin, terminal, p);
            for (int i = 1; i < info.Length; i++)
            {
                origin = new Vector2(info[i].wallPoint[0].position.x, info[i].wallPoint[0].position.z);
                terminal = new Vector2(info[i].wallPoint[1].position.x, info[i].wallPoint[1].position.z);
                float tempMinDis = LineAndPoint.GetMinDistance(origin, terminal, p);
                if (minDis > tempMinDis)
                {
                    minDis = tempMinDis;
                    index = i;
                }
            }
            return info[index].insidePlane.gameObject;
        }

        /// <summary>
        /// 平面挖洞方法
        /// </summary>
        private void Burrow(Transform plane, Transform target)
        {
            BooleanRT booleanRt;
            // Reuses the plane's BooleanRT or adds one. It sets up plane minus target with the
            // collider recalculated and runs the cut at once. The component is then removed, so it
            // serves only this one cut.
            if (plane.GetComponent<BooleanRT>() == null)
            {
                booleanRt = plane.gameObject.AddComponent<BooleanRT>();
            }
            else
            {
                booleanRt = plane.GetComponent<BooleanRT>();
            }
            booleanRt.obj1 = plane;
            booleanRt.obj2 = target;
            booleanRt.recalCollider = true;
            booleanRt.onIntersection = true;
            booleanRt.smoothTransition = true;
            booleanRt.type = BooleanType.Subtraction;
            booleanRt.ExecuteOnClick();
            Object.Destroy(booleanRt);
        }

    }
}
