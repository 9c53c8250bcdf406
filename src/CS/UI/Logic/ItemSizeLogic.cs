/*
 * Resizes a model's transform from sizes given in display units, and scales it uniformly after a
 * change. GetInitialScale and ChangeLaterScale take snapshots of the world scale before and after
 * a change. UpdateScale then applies the ratio of the first axis that changed to all three axes,
 * so the model keeps its proportions. The Change methods turn a size into a scale by dividing it
 * by sizeUnit times the mesh size on that axis.
 */
using CS.Data.Left;
using UnityEngine;

namespace CS.UI.Logic
{
    /// <summary>
    /// 调试尺寸
    /// </summary>
    public class ItemSizeLogic
    {
        //模型size(各个轴的 size * scale )
        float modeSize;
        //模型初始的scale
        float[] initialScale = new float[3];
        //模型最后的scale
        float[] laterScale = new float[3];

        /// <summary>
        /// Needs GetInitialScale and ChangeLaterScale to have been called first. If no axis
        /// changed, the ratio stays 1 and the initial scale is written back.
        /// </summary>
        public void UpdateScale(Transform obj)
        {
            if (initialScale == null && laterScale == null || initialScale == laterScale)
            {
                return;
            }
            float ratio = 1;
            if (initialScale[0] != laterScale[0])
            {
                // If initial x is 2 and later x is 4, ratio is 0.5 and every axis doubles.
                ratio = initialScale[0] / laterScale[0];
            }
            else if (initialScale[1] != laterScale[1])
            {
                ratio = initialScale[1] / laterScale[1];
            }
            else if (initialScale[2] != laterScale[2])
            {
                ratio = initialScale[2] / laterScale[2];
            }
            // A zero or negative ratio leaves the scale untouched; this happens, for example, when
            // one snapshot is mirrored and the other is not.
            if (ratio <= 0)
            {
                return;
            }
            obj.localScale = new Vector3(initialScale[0] / ratio, initialScale[1] / ratio, initialScale[2] / ratio);

        }

        /// <summary>
        /// 模型旋转时获取初始scale
        /// </summary>
        /// <param name="obj"></param>
        public void GetInitialScale(Transform obj)
        {
            initialScale[0] = obj.lossyScale.x;
            initialScale[1] = obj.lossyScale.y;
            initialScale[2] = obj.lossyScale.z;
        }

        /// <summary>
        /// 改变模型最终的scale
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeLaterScale(Transform obj)
        {
            laterScale[0] = obj.lossyScale.x;
            laterScale[1] = obj.lossyScale.y;
            laterScale[2] = obj.lossyScale.z;
        }

        /// <summary>
        /// 获取初始scale
        /// </summary>
        public Vector3 GetInitScale(Transform obj)
        {
            Vector3 initSize = obj.GetComponent<Data.ItemData>().data.meshSize;
            // World size in model units is the mesh size times the world scale on each axis; for
            // example, mesh x 0.6 at scale 2 gives 1.2. A mirrored axis gives a negative value.
            return new Vector3(initSize.x * obj.lossyScale.x, initSize.y * obj.lossyScale.y, initSize.z * obj.lossyScale.z);
        }

        /// <summary>
        /// 改变长度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void ChangeLength(Transform obj, ProduceItemData data, float value)
        {
            // Zero or negative sizes are ignored.
            if (value <= 0)
            {
                return;
            }
            // Example: value 1200, with sizeUnit times meshSize.x equal to 600, gives scale 2.
            modeSize = value / (SceneInfo.sizeUnit * data.meshSize.x);
            // Keeps the sign of the current x scale, 1 or -1, so a mirrored model stays mirrored.
            float symbol = Mathf.Abs(obj.lossyScale.x) / obj.lossyScale.x;
            obj.localScale = new Vector3(modeSize * symbol, obj.lossyScale.y, obj.lossyScale.z);
        }

        /// <summary>
        /// 改变宽度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void ChangeWile(Transform obj, ProduceItemData data, float value)
        {

            if (value <= 0)
            {
                return;
            }
            modeSize = value / (SceneInfo.sizeUnit * data.meshSize.z);
            // Only z is set here. x is kept from localScale and y from the world scale, and the
            // sign of z is not kept.
            obj.localScale = new Vector3(obj.localScale.x, obj.lossyScale.y, modeSize);
        }

        /// <summary>
        /// 改变高度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public void ChangeHigh(Transform obj, ProduceItemData data, float value)
        {

            if (value <= 0)
            {
                return;
            }
            modeSize = value / (SceneInfo.sizeUnit * data.meshSize.y);
            obj.localScale = new Vector3(obj.localScale.x, modeSize, obj.lossyScale.z);

        }
    }
}
