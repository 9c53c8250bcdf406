/*
 * Pushes a placed model back inside the room. AddModel dispatches on data.tag. For floor and
 * ceiling models, the four footprint corners are tested against CreateSpaces.SpaceOutside. If any
 * corner is outside, the model is clamped along the segment of the wall found by scene.GetInside
 * and set against that wall along its normal. Wall models are slid along their own wall until
 * their back corners lie on its segment; unless data.depth is set, they are also kept between
 * RoomInfo's floor and ceiling heights. A wall's left and right ends are always read from
 * wallPoint[3] and wallPoint[2].
 */
using CS.Drag;
using CS.BRATALIN.Draw;
using UnityEngine;
using CS.Data.Left;
using CS.CreateSpace.Space;
using DevelopEngine;

/// <summary>
/// 模型限制
/// </summary>
public class ModelAstrict {
    /// <summary>
    /// 放置模型的场景
    /// </summary>
    Scene3D scene = new Scene3D();
    /// <summary>
    /// 通过传入的模型物体决定限制
    /// </summary>
    /// <param name="model">模型</param>
    /// <param name="data">模型数据</param>
    public void AddModel(GameObject model,ProduceItemData data)
    {
        if(model==null||data==null)
        {
            return;
        }
        // Tags matching neither branch leave the model where it is.
        if(data.tag == SceneInfo.floorTag || data.tag == SceneInfo.ceilingTag)
        {//地面或者顶面
            FloorAndCeilingModelAstrict(model, data);
        }
        if(data.tag==SceneInfo.wallTag)
        {//墙面
            WallModelAstrict(model, data);
        }
    }
    /// <summary>
    /// 地面和顶面的限制
    /// </summary>
    /// <param name="model"></param>
    /// <param name="data"></param>
    void FloorAndCeilingModelAstrict(GameObject model, ProduceItemData data)
    {
        Vector3[] modelVertex = GetCubeVertex(model, data);
        if(OutStatus(modelVertex))
        {//模型超出范围
            // The clamping wall is the parent of what scene.GetInside returns for the model's
            // position, and that parent must carry WallInfo.
            GameObject target = scene.GetInside(model.transform.position).transform.parent.gameObject;
            SetModelPosition(model, target, data);
        }
    }
    /// <summary>
    /// 地面或者顶面超出范围
    /// </summary>
    /// <param name="modelVertex"></param>
    /// <returns></returns>
    bool OutStatus(Vector3[] modelVertex)
    {
        bool status = false;
        for(int i=0;i<modelVertex.Length;i++)
        {
            status = MonoSingleton<CS.CreateSpace.Space.CreateSpaces>.Instance.SpaceOutside(modelVertex[i]);
            if(status)
            {//任一点在外面
                return status;
            }
        }
        return status;
    }
    void SetModelPosition(GameObject model,GameObject wall,ProduceItemData data)
    {
        WallInfo item = wall.GetComponent<WallInfo>();
        // Half extents in world units; Abs keeps mirrored models from getting negative sizes.
        float modelLength = (data.meshSize.x * Mathf.Abs(model.transform.lossyScale.x)) / 2;
        float modelWidth = (data.meshSize.z * Mathf.Abs(model.transform.lossyScale.z)) / 2;
        Line line = new Line();
        Vector3 leftV3 = item.wallPoint[3].position;
        Vector3 rightV3 = item.wallPoint[2].position;
        leftV3.y = model.transform.position.y;
        rightV3.y = model.transform.position.y;
        // Walls hidden by SeeWall sit 1000 units along -x, and their corner points move with them.
        // A wall below x -700 counts as hidden, so its corners are shifted back to where the wall
        // is shown.
        if (wall.transform.position.x<-700)
        {
            leftV3.x += 1000;
            rightV3.x += 1000;
        }
        line.origin= new Vector2(leftV3.x, leftV3.z);
        line.terminal= new Vector2(rightV3.x, rightV3.z);
        Vector3 center= scene.GetWallCenter(line, model.transform.position);
        // A partition is turned 90 degrees later, so its z extent runs along the wall, and its
        // half width is the span to keep inside the segment.
        if (data.modelType == ModelType.PARTITION)
        {
            Vector3 wallCenter = CorrectModelPosition(leftV3, rightV3, center, modelWidth);
            Partition(model, wallCenter, item, data);
        }
        else
        {
            Vector3 wallCenter = CorrectModelPosition(leftV3, rightV3, center,modelLength);
            Default(model, wallCenter, item, data);
        }
    }
    /// <summary>
    /// Chooses where along the wall the model's centre goes, so that modelLength, its half span,
    /// stays between the two end points.
    /// </summary>
    Vector3 CorrectModelPosition(Vector3 left,Vector3 right,Vector3 proPoint,float modelLength) {
        // Model longer than the wall: centre it. Example: ends 4 apart and half span 3 gives 6 >
        // 4, so the midpoint is used.
        if (modelLength*2 > Vector3.Distance(left, right)) {
            return (left+right) / 2;
        }
        // A positive dot means both ends lie in the same direction from proPoint, so the point is
        // beyond the segment and the nearer end is passed first.
        if (Vector3.Dot((left - proPoint).normalized, (right - proPoint).normalized) > 0)
        {
            if (Vector3.Distance(left, proPoint) < Vector3.Distance(right, proPoint))
            {
                return LineAndPoint.GetStartNEnd(left, right, modelLength);
            }
            else
            {
                return LineAndPoint.GetStartNEnd(right, left, modelLength);
            }
        }
        else
        {
            // proPoint is inside the segment but closer than the half span to an end. Example:
            // ends at x 0 and 4, proPoint at x 0.5, half span 1: the directions give a dot of -1,
            // and the left distance 0.5 is below 1, so the left end is passed first. A proPoint
            // exactly on an end gives a zero direction and dot 0, so it lands here too.
            if (Vector3.Distance(proPoint,left)< modelLength)
            {
                return LineAndPoint.GetStartNEnd(left, right, modelLength);
            }
            else if(Vector3.Distance(proPoint, right) < modelLength)
            {
                return LineAndPoint.GetStartNEnd(right, left, modelLength);
            }
        }
        // Far enough from both ends, so the point is kept.
        return proPoint;
    }
    /// <summary>
    /// 般普通模型
    /// </summary>
    /// <param name="model"></param>
    /// <param name="center"></param>
    /// <param name="info"></param>
    /// <param name="data"></param>
    void Default(GameObject model,Vector3 center, WallInfo info, ProduceItemData data)
    {
        // Faces the wall normal, then steps forward along its own z by half its depth, so it
        // stands off the wall line instead of being centred on it.
        float modelWidth = (data.meshSize.z * Mathf.Abs(model.transform.lossyScale.z)) / 2;
        model.transform.position = center;
        model.transform.rotation = Quaternion.LookRotation(info.normal.Value);
        model.transform.Translate(Vector3.forward * modelWidth, Space.Self);
    }
    /// <summary>
    /// 处理隔板
    /// </summary>
    /// <param name="model"></param>
    /// <param name="center"></param>
    /// <param name="info"></param>
    /// <param name="data"></param>
    void Partition(GameObject model, Vector3 center, WallInfo info, ProduceItemData data)
    {
        // After the 90 degree turn, the partition's local -x points along the wall normal. Its
        // length therefore stands out from the wall, and the half-length shift along -x places one
        // end on the wall line.
        model.transform.rotation = Quaternion.LookRotation(info.normal.Value)*Quaternion.Euler(0,90,0);
        model.transform.position = center;
        float modelLength = (data.meshSize.x * Mathf.Abs(model.transform.lossyScale.x)) / 2;
        model.transform.Translate(Vector3.left*modelLength,Space.Self);
    }
    /// <summary>
    /// 立方体模型的八个顶点
    /// </summary>
    /// <param name="target"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    Vector3[] GetCubeVertex(GameObject target, ProduceItemData data)
    {
        Vector3 scale = target.transform.lossyScale;
        float length = data.meshSize.x * Mathf.Abs(scale.x);
        float width = data.meshSize.z * scale.z;
        float higth = target.transform.position.y;
        // The scale is multiplied in and divided out again, leaving half the mesh size in local
        // units; TransformPoint then applies the object's scale, rotation and position.
        length = length / 2 * (1 / Mathf.Abs(scale.x));
        width = width / 2 * (1 / scale.z);
        // Corners in local order: 0 at (-x,-z), 1 at (-x,+z), 2 at (+x,+z), 3 at (+x,-z).
        Vector3[] cubeVertex=new Vector3[4];
        cubeVertex[0] = target.transform.TransformPoint(new Vector3(-length, higth,-width));
        cubeVertex[1] = target.transform.TransformPoint(new Vector3(-length, higth, width));
        cubeVertex[2] = target.transform.TransformPoint(new Vector3(length, higth, width));
        cubeVertex[3] = target.transform.TransformPoint(new Vector3(length, higth, -width));
        return cubeVertex;
    }

    /// <summary>
    /// 墙面模型的限制
    /// </summary>
    /// <param name="model"></param>
    /// <param name="data"></param>
    void WallModelAstrict(GameObject model, ProduceItemData data)
    {
        // modelLine holds the two corners at local +z, as GetLeftRightVertex takes corners 2 and
        // 1.
        Line modelLine = GetLeftRightVertex(model, data);
        // data.belongWall must carry WallInfo.
        WallInfo wall = data.belongWall.GetComponent<WallInfo>();
        Vector3 left = wall.wallPoint[3].position;//获取墙 左顶点
        Vector3 right = wall.wallPoint[2].position;//右顶点
        if (ScopeOut(modelLine, wall, left, right)) {
            SetModelPosition(model, data, left, right);
        }
        // The vertical clamp is skipped when data.depth is set. Up is tested first, so a model
        // taller than the room is pasted to the ceiling.
        if (!data.depth) {
            float halfHeight = (model.transform.lossyScale.y * data.meshSize.y) / 2;
            float up = model.transform.position.y + halfHeight;
            float down = model.transform.position.y - halfHeight;
            if (UpOut(up)) {
                PasteCeiling(model, halfHeight);
            }
            else if (DownOut(down)) {
                PasteFloor(model, halfHeight);
            }
        }
    }
    /// <summary>
    /// 获取墙面模型的左右定点 两个底部较远的
    /// </summary>
    /// <param name="model"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    Line GetLeftRightVertex(GameObject model, ProduceItemData data) {
        Line vertex = new Line();
        Vector3[] tip = GetCubeVertex(model, data);
        vertex.originV3 = tip[2];
        vertex.terminalV3 = tip[1];
        return vertex;
    }
    /// <summary>
    /// 模型的两个顶点 超出墙面
    /// </summary>
    /// <param name="modelLine"></param>
    /// <param name="info"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    /// <returns></returns>
    bool ScopeOut(Line modelLine, WallInfo info,Vector3 left, Vector3 right) {
        // Out when either back corner's xz projection fails LineAndPoint.Scope for the wall
        // segment.
        return LineOue(left, right, modelLine.originV3) || LineOue(left, right, modelLine.terminalV3);
    }
    /// <summary>
    /// 点在线段外
    /// </summary>
    /// <param name="pointA"></param>
    /// <param name="pointB"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    bool LineOue(Vector3 pointA, Vector3 pointB, Vector3 point) {
        Vector2 A = new Vector2(pointA.x, pointA.z);
        Vector2 B = new Vector2(pointB.x, pointB.z);
        Vector2 P = new Vector2(point.x, point.z);
        return !LineAndPoint.Scope(A, B, P);
    }
    /// <summary>
    /// 设置模型的位置 到离墙面较近的那段
    /// </summary>
    /// <param name="model"></param>
    /// <param name="data"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    void SetModelPosition(GameObject model,ProduceItemData data,Vector3 left, Vector3 right){
        // Both ends are lifted to the model's height so the distances are horizontal.
        Vector3 l = new Vector3(left.x, model.transform.position.y, left.z);
        Vector3 r = new Vector3(right.x, model.transform.position.y, right.z);
        Vector3 modelPosition = model.transform.position;
        float displaceLeft = Vector3.Distance(modelPosition, l);
        float displaceRight = Vector3.Distance(modelPosition, r);
        float modelLength = (data.meshSize.x * Mathf.Abs(model.transform.lossyScale.x)) / 2;
        // Slides toward the nearer end and relies on the model's local x running from the wall's
        // left point to its right point. Example: with a centre inside the segment 0.3 from the
        // left end and half length 1, it moves right by 0.7, bringing the model's left edge onto
        // that end. From outside at 0.3, it moves by 1.3.
        if (displaceLeft< displaceRight) {
            if (LineOue(l, r, modelPosition)) {
                model.transform.Translate(Vector3.right*(modelLength + displaceLeft),Space.Self);
            }
            else {
                model.transform.Translate(Vector3.right*(modelLength - displaceLeft), Space.Self);
            }
        }
        else {
            if (LineOue(l, r, modelPosition)) {
                model.transform.Translate(Vector3.left * (modelLength + displaceRight), Space.Self);
            }
            else {
                model.transform.Translate(Vector3.left * (modelLength - displaceRight), Space.Self);
            }
        }
    }
    /// <summary>
    /// 上方越界
    /// </summary>
    /// <param name="up"></param>
    /// <returns></returns>
    bool UpOut(float up) {
        // up is the model's top edge, compared with RoomInfo's ceiling height.
        return up > RoomInfo.instance.CeilingHigth;
    }
    /// <summary>
    /// 下方越界
    /// </summary>
    /// <param name="down"></param>
    /// <returns></returns>
    bool DownOut(float down) {
        return down < RoomInfo.instance.FloorHigth;
    }
    /// <summary>
    /// 贴着地面
    /// </summary>
    /// <param name="model"></param>
    void PasteFloor(GameObject model,float higth) {
        Vector3 temp = model.transform.position;
        // Puts the bottom face on the floor: the centre goes to floor height plus half height.
        temp.y = RoomInfo.instance.FloorHigth +higth;
        model.transform.position = temp;
    }
    /// <summary>
    /// 贴着顶面
    /// </summary>
    /// <param name="model"></param>
    void PasteCeiling(GameObject model, float higth) {
        Vector3 temp = model.transform.position;
        // Puts the top face at the ceiling: the centre goes to ceiling height minus half height.
        temp.y = RoomInfo.instance.CeilingHigth - higth;
        model.transform.position = temp;
    }
}
