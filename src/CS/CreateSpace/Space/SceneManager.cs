/*
 * Scene-wide singleton that passes model add, copy and delete requests to its own Scene3D
 * instance, and also runs a usage timer. After a floor decoration is added or copied, it is passed
 * to the drag controller's collision check. Awake starts the timer coroutine, which ticks every
 * five seconds but counts only between StartTime and StopTime. Each time the elapsed seconds reach
 * a multiple of the configured remind interval, the button manager shows a reminder with the
 * elapsed whole minutes.
 */
using System.Collections;
using CS.Data;
using CS.Data.Left;
using UnityEngine;
using CS.UI;
using CS.UI.Right.LookType;
using DevelopEngine;

namespace CS.CreateSpace.Space
{
    public class SceneManager : MonoSingleton<SceneManager>
    {
        /// <summary>
        /// Private builder that every model call below delegates to.
        /// </summary>
        Scene3D scene3D = new Scene3D();
        /// <summary>
        /// Elapsed seconds while the timer is counting; -1 means it is stopped and ticks are
        /// ignored.
        /// </summary>
        int time = -1;
        CautionMessage caution;
        ButtonManger buttonManager;
        int remindTime;

        void Awake()
        {
            // Remind interval in seconds, read from configuration. Time grows in steps of 5, so
            // only a multiple of 5 can ever match in the % check.
            remindTime = ConfigData.instance.GetInt("time","remind");
            buttonManager = FindObjectOfType<ButtonManger>();

            StartCoroutine(Timer());
        }

        /// <summary>
        /// 添加模型
        /// </summary>
        /// <param name="itemData"></param>
        public void AddModel(ProduceItemData itemData)
        {
           
            scene3D.GenertedEntity(itemData);
            // Only decorations tagged as floor items get the collision pass, which runs on the
            // freshly built GameObject in itemData.go.
            if (itemData.tag == SceneInfo.floorTag && itemData.produceType == "decoration")
            {
                LookTypeSwitch ls = MonoSingleton<LookTypeSwitch>.Instance;
                ls.drag.DetectionCollision(itemData.go);
            }
        }

        /// <summary>
        /// 添加墙壁模型
        /// </summary>
        /// <param name="data"></param>
        public void AddWallModel(ProduceItemData data)
        {
            scene3D.AddWallItem(data);
        }

        /// <summary>
        /// 复制墙壁模型
        /// </summary>
        /// <param name="currItem">目标模型</param>
        /// <param name="data">自身数据</param>
        public void CopyWallModel(GameObject currItem,ProduceItemData data)
        {
            scene3D.CopyWallModel(currItem, data);
        }

        /// <summary>
        /// 添加天花板模型
        /// </summary>
        /// <param name="data"></param>
        public void AddCeilingModel(ProduceItemData data)
        {
            scene3D.AddCeilingModel(data);
        }

        /// <summary>
        /// 删除模型
        /// </summary>
        /// <param name="itemData"></param>
        public void DeleteModel(ProduceItemData itemData)
        {
            scene3D.DeleteModel(itemData);
        }

        /// <summary>
        /// 复制模型
        /// </summary>
        /// <param name="itemData">复制模型</param>
        public void CopyModel(ProduceItemData itemData)
        {
            scene3D.CopyEntity(itemData);
            if (itemData.tag == SceneInfo.floorTag && itemData.produceType == "decoration")
            {
                LookTypeSwitch ls = MonoSingleton<LookTypeSwitch>.Instance;
                ls.drag.DetectionCollision(itemData.go);
            }
        }

        public void EmptyNum()
        {
            scene3D.emptyNum();
        }

        //计时器
        IEnumerator Timer()
        {
            while(true)
            {
                yield return new WaitForSeconds(5);
                if(time > -1)
                {
                    time +=5;
                    // Example: with remindTime 600 the reminder fires at 600 and 1200 seconds and
                    // shows "10" and "20". time/60 is integer division, so partial minutes are
                    // dropped.
                    if(time%remindTime==0)
                    {
                        buttonManager.ShowRemind((time/60).ToString());
                    }
                }
            }
        }

        public void StartTime()
        {
            // Each call resets to zero, so restarting discards any time already counted.
            time = 0;
        }

        public void StopTime()
        {
            time = -1;
        }
    }
}
