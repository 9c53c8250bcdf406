/*
 * Callback signatures only, with no state or call order of their own.
 */
using UnityEngine;

namespace CS.Drag
{
    // Events of SelectObject and DragRotate.
    public delegate void Handler(GameObject target, Vector3 point);
    public delegate void Handler2();
    public delegate void Handler3(GameObject target);
    public delegate void Handler4(int angle);
}
