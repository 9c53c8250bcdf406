/*
 * Abstract contract for building a room's floor, ceiling, walls and vertical plane, setting and
 * reading their materials, and clearing everything again; CreateMesh implements it.
 */
using System.Collections.Generic;
using UnityEngine;
public abstract class SpaceManager
{
    /// <summary>
    /// In CreateMesh the height is read when the walls and ceiling are built, so set it before
    /// creating them.
    /// </summary>
    public abstract void SetSpaceHigh(float high);

    public abstract void SetRoot(Transform root);
    public abstract void SetVerticalPlanRoot(Transform root);

    public abstract void CreateFloor(List<Vector3> positionList);
    public abstract GameObject CreateVerticalPlan(List<Vector3> positionList);
    public abstract GameObject CreatorCeiling(List<Vector3> positionList);

    public abstract void CreateWall(List<List<Vector3>> pointList);
    public abstract GameObject GenerateCube(List<Vector3> listPos,string insideIndex);

    public abstract void SetFloorMaterial(CS.Data.Left.ProduceItemData data=null);
    public abstract void SetCeilingMaterial(CS.Data.Left.ProduceItemData data = null);
    public abstract void SetWallMaterial(CS.Data.Left.ProduceItemData data = null);
    public abstract void SetVerticalPlanMaterial(Texture texture = null);
    public abstract Material GetFloorMaterial();
    public abstract Material GetCeilingMaterial();
    public abstract List<Material> GetWallMaterial(CS.Data.Left.ProduceItemData data = null);
    public abstract List<Vector3> GetWallInsidePoint();

    public abstract void Empty();

}
