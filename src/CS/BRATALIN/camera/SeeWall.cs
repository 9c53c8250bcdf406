/*
 * Hides the outer walls that stand between the camera and the room. Two probe objects sit in front
 * of the camera, one on each side, and are stepped toward each other. Lines cast from the camera
 * to their floor-level positions look for the first wall plane with the outer wall tag. The walls
 * in array order from one hit plane to the other are moved 1000 units along -x, and Recover puts
 * them back from the positions saved by GetWallPosition. Start must run, and GetWall and
 * GetWallPosition must be called with matching wall order, before See or Recover.
 */
using UnityEngine;
using CS.CreateSpace.Space;
using System.Collections.Generic;
using DevelopEngine;

namespace CS.BRATALIN.camera {
    public class SeeWall : MonoSingleton<SeeWall> {
        GameObject left;
        GameObject right;
        RaycastHit leftHit;
        RaycastHit rightHit;
        GameObject leftPlane;
        GameObject rightPlane;

        Vector3 leftLocaPosition;
        Vector3 rightLocaPosition;
        Camera camera;
        GameObject[] outsideWall;
        List<int> hideIndex = new List<int>();
        bool planeStatus;
        Dictionary<int, Vector3> wallPosition;
        Vector3 originally;
        Vector3 leave;

        Transform cameraPos;
        Vector3 leftVe;
        Vector3 rightVe;

        void Start() {
            // Probe offsets in camera local space: 38 units to each side and 20 units ahead.
            leftLocaPosition = new Vector3(38, 0, 20);
            rightLocaPosition = new Vector3(-38, 0,20);

            this.camera = Camera.main;
            left = new GameObject();
            left.name = "left";
            left.transform.parent = camera.transform;
            left.transform.localPosition = leftLocaPosition;
            right = new GameObject();
            right.name = "right";
            right.transform.parent = camera.transform;
            right.transform.localPosition = rightLocaPosition;

            cameraPos = Camera.main.transform;
        }
        /// <summary>
        /// 隐藏 墙面
        /// </summary>
        public void See() {
            // See reads outsideWall.Length, so GetWall has to have filled the array first.
            if (outsideWall.Length <= 0) {
                return;
            }
            // hideIndex is created with the field and only ever cleared, so this branch always
            // restores the walls hidden by the previous See before choosing new ones.
            if (hideIndex != null) {//隐藏之前调用这  used=>1234 2341 需要隐藏还原
                Recover();
            }
            // The "left" probe sits at the camera's local +x, its right-hand side, and the reverse.
            leftPlane = GetRightHit();
            rightPlane = GetLeftHit();
            // If either sweep finds no tagged wall, nothing is hidden and the walls stay restored.
            if (leftPlane != null && rightPlane != null) {
                GetHideIndex();
                Hide();
            }
        }

        /// <summary>
        /// 恢复
        /// </summary>
        public void Recover() {
            if (outsideWall == null) {
                return;
            }
            if (wallPosition == null) {
                return;
            }
            // Index i addresses both outsideWall and wallPosition, so the wall arrays given to
            // GetWall and GetWallPosition must list the walls in the same order.
            for (int i = 0; i < hideIndex.Count; i++) {
                outsideWall[hideIndex[i]].transform.parent.position = wallPosition[hideIndex[i]];
            }
            if (hideIndex.Count > 0)
            {
                hideIndex.Clear();
            }
        }

        /// <summary>
        /// Collects indices from the wall hit by rightPlane up to and including the one hit by
        /// leftPlane, wrapping past the end of the array. planeStatus is a field, so it stays set
        /// across the recursive pass. Example with four walls, rightPlane at 2 and leftPlane at 0:
        /// the first pass passes wall 0 with nothing collected, adds 2 and 3, and recurses. The
        /// second pass adds 0 and stops, giving 2, 3, 0. When both hits are the same wall, only its
        /// index is added.
        /// </summary>
        void GetHideIndex() {
            for (int i = 0; i < outsideWall.Length; i++) {
                if (outsideWall[i] == rightPlane) {
                    planeStatus = true;
                }
                if (planeStatus) {
                    hideIndex.Add(i);
                }
                if (outsideWall[i] == leftPlane) {
                    planeStatus = false;
                    if (hideIndex.Count > 0) {
                        return;
                    }
                }
            }
            GetHideIndex();
        }

        void Hide() {
            for (int i = 0; i < hideIndex.Count; i++) {
                // Moves the wall's parent, not the plane itself; ModelAstrict treats walls left of
                // x -700 as moved this way.
                leave = outsideWall[hideIndex[i]].transform.parent.position;
                leave.x -= 1000;
                outsideWall[hideIndex[i]].transform.parent.position = leave;
            }
        }

        public void GetWall() {
            WallInfo[] outWall = RoomInfo.instance.WallInfo;
            outsideWall = new GameObject[outWall.Length];
            for (int i = 0; i < outWall.Length; i++) {
                outsideWall[i] = outWall[i].outerPlane.gameObject;
            }
        }
        /// <summary>
        /// 记住墙原来位置
        /// </summary>
        /// <param name="info"></param>
        public void GetWallPosition(WallInfo[] info) {
            // Replaced on every call. hideIndex is then cleared without moving walls back, so the
            // positions read here become the restore targets.
            wallPosition = new Dictionary<int, Vector3>();
            for (int i = 0; i < info.Length; i++) {
                wallPosition.Add(i, info[i].transform.position);
            }
            hideIndex.Clear();
        }


        /// <summary>
        /// 获取左边射线碰撞到的墙
        /// </summary>
        /// <returns></returns>
        private GameObject GetLeftHit() {
            // Sweeps the left object, which starts at local x 38, toward the other probe in 0.5
            // steps, so at most 152 casts from 38 down to -38. The probe is reset to its start on
            // both exits, so the next sweep begins from the edge again.
            while (left.transform.localPosition.x > right.transform.localPosition.x) {
                leftVe = left.transform.position;
                // Flattening to y 0 aims the line at floor level rather than at the probe's
                // height.
                leftVe.y = 0;
                if (Physics.Linecast(camera.transform.position, leftVe, out leftHit) && leftHit.collider.tag == SceneInfo.outWallPlaneTag) {
                    left.transform.localPosition = leftLocaPosition;
                    return leftHit.collider.gameObject;
                }
                left.transform.localPosition = new Vector3(left.transform.localPosition.x - 0.5f, 0, left.transform.localPosition.z);
            }
            left.transform.localPosition = leftLocaPosition;
            return null;
        }
        /// <summary>
        /// 获取右边射线碰撞到的墙
        /// </summary>
        /// <returns></returns>
        private GameObject GetRightHit() {
            // Mirror of GetLeftHit: the right object moves from -38 toward the left object in 0.5
            // steps.
            while (right.transform.localPosition.x < left.transform.localPosition.x) {
                rightVe = right.transform.position;
                rightVe.y = 0;
                if (Physics.Linecast(camera.transform.position, rightVe, out rightHit) && rightHit.collider.tag == SceneInfo.outWallPlaneTag) {
                    right.transform.localPosition = rightLocaPosition;
                    return rightHit.collider.gameObject;
                }
                right.transform.localPosition = new Vector3(right.transform.localPosition.x + 0.5f, 0, right.transform.localPosition.z);
            }
            right.transform.localPosition = rightLocaPosition;
            return null;
        }
    }
}
