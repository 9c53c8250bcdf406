using UnityEngine;
namespace CS.CreateSpace.Space
{
    /// <summary>
    /// 房间信息骨架
    /// </summary>
    public class RoomInfo
    {
        /// <summary>
        /// Created lazily on first access and shared from then on.
        /// </summary>
        private static RoomInfo room;
        public static RoomInfo instance
        {
            get
            {
                if (room == null)
                {
                    room = new RoomInfo();
                }
                return room;
            }
        }
        /// <summary>
        /// 生产点位置标识 空物体
        /// </summary>
        public GameObject Root { get; set; }

        /// <summary>
        /// 主体底部与地面距离
        /// </summary>
        public float PoleDistance { get; set; }

        /// <summary>
        /// 地板的长
        /// </summary>
        public float Length { get; set; }
        /// <summary>
        /// 地板的宽
        /// </summary>
        public float Width { get; set; }
        /// <summary>
        /// 墙面的高度
        /// </summary>
        public float Higth { get; set; }
        /// <summary>
        /// 地板的厚度
        /// </summary>
        public float WallWidth { get; set; }

        /// <summary>
        /// 墙的数据信息
        /// </summary>
        public WallInfo[] WallInfo { get; set; }

        /// <summary>
        /// 吊顶标准高度
        /// </summary>
        public float CeilingHigth { get; set; }
        /// <summary>
        /// 吊顶离地高度
        /// </summary>
        public float FloorHigth { get; set; }

        /// <summary>
        /// 吊顶
        /// </summary>
        public GameObject SuspendedCeiling { get; set; }
    }
}
