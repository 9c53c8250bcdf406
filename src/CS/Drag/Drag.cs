/*
 * Moves this object with the held left mouse button inside a coroutine and keeps the grab point
 * under the cursor. It takes the object's screen depth and its offset from the cursor's world
 * point once. On each fixed-update step it maps the cursor back to world space at that depth and
 * applies the axis lock chosen by dragDir. Unless IsDraw is set, the ceiling controller's drag set
 * refreshes its button position on every step.
 */
using CS.CreateSpace.Space;
using CS.UI;
using System.Collections;
using UnityEngine;
using DevelopEngine;

namespace CS.Drag
{
    /// <summary>
    /// Axis locks for a drag; Drag handles the first three, and DragAndDrog also uses the two wall
    /// modes.
    /// </summary>
    public enum DragDirection
    {
        free,
        frontBack,
        leftRight,
        wallLeftRight,
        wallFree
    }
	/// <summary>
	/// Drag.
	/// </summary>
    public class Drag : MonoBehaviour
    {
        public DragDirection dragDir;
        private Vector3 _vec3TargetScreenSpace;
        private Vector3 _vec3TargetWorldSpace;
        private Transform _trans;
        private Vector3 _vec3MouseScreenSpace;
        private Vector3 _vec3Offset;

        public bool IsDraw;

        void Awake()
        {
            _trans = transform;
        }
  
        IEnumerator OnDragStart()
        {
            // The depth z is kept for the whole drag, so the cursor is always projected onto the
            // plane the object started in.
            _vec3TargetScreenSpace = Camera.main.WorldToScreenPoint(_trans.position);
            _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z);
            // Without this offset the object would jump so that its pivot sits under the cursor.
            _vec3Offset = _trans.position - Camera.main.ScreenToWorldPoint(_vec3MouseScreenSpace);
            while (Input.GetMouseButton(0))
            {
                if (!IsDraw)
                {
                    MonoSingleton<CeilingController>.Instance.dragSet.GetButtonPosition();
                }
                _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z);
                _vec3TargetWorldSpace = Camera.main.ScreenToWorldPoint(_vec3MouseScreenSpace) + _vec3Offset;

                // For wallLeftRight and wallFree no case matches, so the loop keeps running but
                // the object stays where it is.
                switch (dragDir)
                {
                    case DragDirection.free:
                        Vector3 pos1 = _vec3TargetWorldSpace;
                        pos1.y = _trans.position.y;
                        _trans.position = pos1;
                        break;
                    case DragDirection.frontBack:
                        Vector3 pos2 = _vec3TargetWorldSpace;
                        pos2.y = _trans.position.y;
                        // Only z changes: with x and y pinned the object slides front and back.
                        pos2.x = _trans.position.x;
                        _trans.position = pos2;
                        break;
                    case DragDirection.leftRight:
                        Vector3 pos3 = _vec3TargetWorldSpace;
                        pos3.z = _trans.position.z;
                        pos3.y = _trans.position.y;
                        _trans.position = pos3;
                        break;
                }
                yield return new WaitForFixedUpdate();
            }
            // The move of the last step before the release is applied to the area too.
            if (!IsDraw)
            {
                MonoSingleton<CeilingController>.Instance.dragSet.GetButtonPosition();
            }
        }
    }
}
