// Stand-in for UnityEngine.Camera: holds the settings the scripts set and maps between screen and
// world with the perspective and orthographic projections, from the camera transform's position
// and rotation and Screen.width/height. Nothing is rendered.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float setAspect;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>Width over height: the screen's, until a value is set.</summary>
        public float aspect
        {
            get { return setAspect > 0f ? setAspect : (float)Screen.width / Screen.height; }
            set { setAspect = value; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                Player.Refuse("get_main");
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                return null;
            }
        }

        // Half the view's height at a depth along the camera's forward axis.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        }

        /// <summary>Screen pixels (z = depth in front of the camera) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            float x = (position.x / Screen.width * 2f - 1f) * hh * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * hh;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        /// <summary>A world point to screen pixels, z being its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(p.z);
            return new Vector3((p.x / (hh * aspect) + 1f) * 0.5f * Screen.width, (p.y / hh + 1f) * 0.5f * Screen.height, p.z);
        }

        /// <summary>The ray from the near plane through a screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.forward : start - transform.position);
        }
    }
}
