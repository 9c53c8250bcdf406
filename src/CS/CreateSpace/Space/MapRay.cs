/*
 * Keeps its own object pinned every frame to a fixed local position and a straight-down rotation.
 * On a left click it casts a ray from mapCamera through the mouse point. When the ray strikes a
 * collider, the main camera is tweened over half a second to a point 1.5 units above the hit and
 * turned to face it. The hit is stored in a field so that Roam can read what Update found.
 */
using UnityEngine;
using DG.Tweening;
using CS.Drag;
using System;

namespace CS.CreateSpace.Space
{
    public class MapRay : MonoBehaviour
    {

        RaycastHit hit;
        public Camera mapCamera;
        Vector3 position = new Vector3(-8.62f, 61.8f, -3.6f);
        Quaternion rotation = Quaternion.Euler(90, 0, 0);
        string currentLookType;
        float distanceR;
        public String CurrentLookType
        {
            set
            {
                currentLookType = value;
            }
        }
        void Start()
        {
            ErrorDisplay.Instance.CreateFile("开始查找", string.Empty, "Log.txt");
            var room = GameObject.Find("Room");
            if (room == null)
            {
                ErrorDisplay.Instance.CreateFile("kongde", string.Empty, "Log.txt");
            }
        }
        void Update()
        {
            // Writing the pose back every frame undoes any change to this local position or
            // rotation, so the object returns to the stored pose on the next Update.
            if (transform.localPosition != position)
            {
                transform.localPosition = position;
            }
            if (transform.localRotation != rotation)
            {
                transform.localRotation = rotation;
            }
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = mapCamera.ScreenPointToRay(Input.mousePosition);
                // The bool result is ignored; after a miss the out value has no collider, so the
                // check below skips Roam.
                Physics.Raycast(ray, out hit);
                Vector3 forward = transform.TransformDirection(Vector3.forward) * 100;
                Debug.DrawRay(transform.position, forward, Color.green);
                if (hit.collider != null && hit.collider)
                {
                    Roam();
                }
            }
        }

        void Roam()
        {
            // The move and the look-at tween run side by side for the same 0.5 seconds, so the
            // camera arrives already facing the clicked point.
            DOTween.To(() => Camera.main.transform.position, r => Camera.main.transform.position = r,
                       hit.point + new Vector3(0, 1.5f, 0), 0.5f);
            Camera.main.transform.DOLookAt(hit.point, 0.5f);
        }
    }

}
