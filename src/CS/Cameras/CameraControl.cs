/*
 * Turns this object around the world origin while the left mouse button is held, and eases the
 * main camera's field of view toward a scroll-adjusted value every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CS.Cameras
{
    public class CameraControl : MonoBehaviour
    {
        public Transform target;//获取环绕目标对象
        public float focusSpeed = 0.5f;//相机缩放速度
        private Vector2 p1;//第一次滑动触碰点
        private Vector2 p2;//第二次滑动触碰点
        private Camera camera;
        void Awake()
        {
            // Cached once; the zoom line in Update uses this camera rather than the object being
            // rotated.
            camera = Camera.main;
        }
        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                p1 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            if (Input.GetMouseButton(0))
            {
                p2 = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // The offset is measured from the press point, not the previous frame, so holding
                // a drag 100 px right keeps turning 100 degrees per second (2 degrees at a 0.02 s
                // frame).
                float distance = p2.x - p1.x;
                transform.RotateAround(Vector3.zero, Vector3.up, distance * Time.deltaTime);
            }
            // A scroll of 0.1 targets the current view minus 5 degrees, clamped to 20–60.
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, Mathf.Clamp(camera.fieldOfView - Input.GetAxis("Mouse ScrollWheel") * 50, 20, 60), focusSpeed * Time.deltaTime);
        }
    }
}
