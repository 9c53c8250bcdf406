using System.Collections.Generic;
using UnityEngine;
using CS.Data.Left;

namespace CS.Data.SpaceData
{
    /// <summary>
    /// The current design: room outline, surface textures, placed products and the saved camera
    /// pose. ModelDataReadAndWrite writes it to a scheme file and fills it again on Read.
    /// </summary>
    public class SpaceData
    {
        static SpaceData spaceData;

        public static SpaceData Instance
        {
            get
            {
                if (spaceData == null)
                {
                    spaceData = new SpaceData();
                }
                return spaceData;
            }
        }

        List<Vector3> point3;

        // Room outline points, in drawing order.
        public List<Vector3> Point3
        {
            get { return point3; }
            set { point3 = value ?? new List<Vector3>(); }
        }
        // Surface name (wall, floor, ceiling object) to the texture product on it.
        public Dictionary<string, ProduceItemData> roomTexture { get; set; }
        // idCode to placed product.
        public Dictionary<string, ProduceItemData> modelInRoom { get; set; }

        // True once a camera pose has been recorded.
        public bool SetCameraBol { get; private set; }
        public Vector3 CameraPosition { get; private set; }
        public Vector3 CameraRotation { get; private set; }

        SpaceData()
        {
            Reset();
        }

        public void Reset()
        {
            point3 = new List<Vector3>();
            roomTexture = new Dictionary<string, ProduceItemData>();
            modelInRoom = new Dictionary<string, ProduceItemData>();
            SetCameraBol = false;
            CameraPosition = Vector3.zero;
            CameraRotation = Vector3.zero;
        }

        public void SetCameraInfor(Vector3 position, Vector3 eulerAngles)
        {
            CameraPosition = position;
            CameraRotation = eulerAngles;
            SetCameraBol = true;
        }

        /// <summary>
        /// Adds (or replaces) the product under its idCode, or removes it. A placed object, when
        /// given, is stored as the product's go. A null product is ignored.
        /// </summary>
        public void SetModelInfor(ProduceItemData data, bool add, GameObject go)
        {
            if (data == null || data.idCode == null)
            {
                return;
            }
            if (add)
            {
                if (go != null)
                {
                    data.go = go;
                }
                modelInRoom[data.idCode] = data;
            }
            else
            {
                modelInRoom.Remove(data.idCode);
            }
        }

        public void SetSpaceTexture(string surfaceName, ProduceItemData data)
        {
            if (surfaceName == null || data == null)
            {
                return;
            }
            roomTexture[surfaceName] = data;
        }
    }
}
