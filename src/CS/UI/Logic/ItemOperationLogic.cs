/*
 * Copies, batch-copies, deletes and mirrors placed items through the SceneManager singleton. Each
 * copy clones the item's ProduceItemData, takes rotation and scale from the live transform and
 * sets a position. Wall items then go down the wall path with their owning wall, and all others go
 * down the general path. Deletion first hands the item's data to the counter and drops the item
 * from the picker's selection. It then removes any wall or ceiling openings the item cut, and
 * finally deletes the item from the scene.
 */
using UnityEngine;
using System.Collections;
using CS.CreateSpace.Space;
using CS.Space.Info;
using CS.UI.Left.Count;
using CS.Drag;
using CS.Data.Left;
using CS.Data;
using DevelopEngine;

namespace CS.UI.Logic
{
    /// <summary>
    /// 物品操作逻辑：
    /// 1.复制
    /// 2.删除
    /// 3.镜像
    /// 4.批量复制
    /// </summary>
    public class ItemOperationLogic
    {
        ItemSizeLogic itemSize = new ItemSizeLogic();
        /// <summary>
        /// Own Scene3D, used here only to rebuild wall and ceiling openings after a delete.
        /// </summary>
        Scene3D scene3d = new Scene3D();
        /// <summary>
        /// Gap in scene units left between an item and its copy.
        /// </summary>
        public float interval = 0.1f;

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="item"></param>
        public void Copy(GameObject item)
        {
            ProduceItemData itemData = item.GetComponent<ItemData>().data;
            ProduceItemData cloneData = itemData.Clone();
            Vector3 pos = item.transform.position;
            // Local rotation but world (lossy) scale are stored, so the copy's data carries the
            // item's world-space size.
            cloneData.rotate = item.transform.localEulerAngles;
            cloneData.scale = item.transform.lossyScale;
            if (cloneData.tag != SceneInfo.wallTag)
            {
                // The copy goes left along x by the item's scaled width plus interval, so the two
                // do not overlap; a mirrored item's negative scale does not shorten the step.
                cloneData.position = new Vector3(pos.x - (Mathf.Abs(item.transform.localScale.x) * cloneData.meshSize.x + interval), pos.y, pos.z);
                MonoSingleton<SceneManager>.Instance.CopyModel(cloneData);
                
            }
            else
            {
                // Wall items face one of four directions; within ±2 degrees of 0 (or 360) or 180 the
                // item runs along x, and near 90 or 270 it runs along z. Angles that fit none of
                // these keep the source position.
                float currRote = item.transform.localEulerAngles.y;
                if (currRote<2||currRote>358)
                {
                    cloneData.position = new Vector3(pos.x - (item.transform.localScale.x * cloneData.meshSize.x + interval), pos.y, pos.z);
                }
                else if (currRote < 272 && currRote > 268)
                {
                    cloneData.position = new Vector3(pos.x, pos.y, pos.z - (item.transform.localScale.x * cloneData.meshSize.x + interval));
                }
                else if (currRote < 182 && currRote > 178)
                {
                    cloneData.position = new Vector3(pos.x - (item.transform.localScale.x * cloneData.meshSize.x + interval), pos.y, pos.z);
                }
                else if (currRote < 92 && currRote > 88)
                {
                    cloneData.position = new Vector3(pos.x, pos.y, pos.z - (item.transform.localScale.x * cloneData.meshSize.x + interval));
                }             
                // Wall copies go to CopyWallModel together with the wall the source item belongs
                // to.
                MonoSingleton<SceneManager>.Instance.CopyWallModel(cloneData.belongWall, cloneData);
            }
        }

        /// <summary>
        /// Coroutine that places one copy exactly at the given point instead of offsetting it. It
        /// yields once after the copy, so a caller stepping through it resumes on the next frame.
        /// </summary>
        public IEnumerator BacthCopy(Transform  target,Vector3 point)
        {
            ProduceItemData proItemData = target.GetComponent<ItemData>().data;
            ProduceItemData data = proItemData.Clone();
            data.rotate = target.localEulerAngles;
            data.scale = target.lossyScale;
            data.position = point;
            if (proItemData.tag == SceneInfo.wallTag)
            {
                MonoSingleton<SceneManager>.Instance.CopyWallModel(data.belongWall,data);
            }
            else
            {
                MonoSingleton<SceneManager>.Instance.CopyModel(data);
            }
            yield return null;
        }

        public void Delete(GameObject item)
        {
            ProduceItemData transferData = item.GetComponent<ItemData>().data;
            // The counter reads this data when addProduce(false) runs below, so it has to be set
            // first.
            CountManager.Instance.ItemData = transferData;

            if (MonoSingleton<PickerView>.Instance.targetObj.Contains(item))
            {
                MonoSingleton<PickerView>.Instance.targetObj.Remove(item);
            }
            if (transferData.tag == SceneInfo.wallTag)
            {
                WallInfo info = transferData.belongWall.GetComponent<WallInfo>();
                // Only items with depth cut the wall. Their box child is removed from the wall's
                // box list, and the wall openings are rebuilt.
                if (transferData.depth)
                {
                    info.boxCube.Remove(item.transform.FindChild(SceneInfo.boxName));
                    scene3d.RestartBurrow(transferData.belongWall, transferData);
                }
                info.wallItem.Remove(item);
            }
            else if (transferData.tag == SceneInfo.ceilingTag)
            {
                // Implanted ceiling items are handled the same way, using the single CeilingInfo
                // found in the scene.
                if (transferData.modelType == ModelType.IMPLANT)
                {
                    CeilingInfo ceilingInfo = Object.FindObjectOfType<CeilingInfo>();
                    ceilingInfo.boxCube.Remove(item.transform.FindChild(SceneInfo.boxName).gameObject);
                    scene3d.CeilingBurrow();
                }
            }
            else if ((transferData.tag == SceneInfo.floorTag) && (transferData.produceType == "product"))
            {
                ItemData[] componentsInChildren = item.transform.GetComponentsInChildren<ItemData>();
                // GetComponentsInChildren includes the item itself, so a count above one means it
                // carries child products. Each of them, root included, is counted and deleted, and
                // the shared path below is skipped.
                if (componentsInChildren.Length > 1)
                {
                    foreach (ItemData childData in componentsInChildren)
                    {
                        CountManager.Instance.ItemData = childData.data;
                        CountManager.Instance.addProduce(false);
                        MonoSingleton<SceneManager>.Instance.DeleteModel(childData.data);
                    }
                    return;
                }
            }
            // Wall, ceiling and single-product items all end here: each is counted down once and
            // deleted.
            CountManager.Instance.addProduce(false);
            MonoSingleton<SceneManager>.Instance.DeleteModel(transferData);
            item = null;
        }

        public void Mirror(GameObject target)
        {
            if (target != null)
            {
                float _xScale = target.transform.lossyScale.x;
                _xScale = _xScale * -1;
                // Negates the world x scale and writes world values into localScale; for example,
                // lossy (1, 2, 1) becomes local (-1, 2, 1). A second call flips it back.
                target.transform.localScale = new Vector3(_xScale, target.transform.lossyScale.y, target.transform.lossyScale.z);
            }
        }
    }
}
