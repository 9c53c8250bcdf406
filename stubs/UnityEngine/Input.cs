// Stand-in for UnityEngine.Input and Event: the host sets the mouse, buttons, axes, keys and
// touches as a user would; Down and Up hold for one frame, and OnGUI gets the mouse events of the
// frame through Event.current.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only these key codes exist in this stub, while Unity's KeyCode has many more; the values
    /// shown are the same as Unity's.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Delete = 127, LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;
        static int clicks;
        static float lastClickTime = -10f;
        static Vector3 lastClickPos;
        internal static readonly List<Event> events = new List<Event>();
        public static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static float GetAxis(string axisName) { Player.Refuse("GetAxis"); float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // What the host sets.
        /// <summary>Moves the mouse; while a button is held the move is a drag (axes and MouseDrag).</summary>
        public static void MoveMouse(float x, float y)
        {
            var to = new Vector3(x, y, 0f);
            axes["Mouse X"] = GetAxis("Mouse X") + (to.x - mouse.x) / 10f;
            axes["Mouse Y"] = GetAxis("Mouse Y") + (to.y - mouse.y) / 10f;
            mouse = to;
            if (held.Any(b => b)) events.Add(new Event { type = EventType.MouseDrag, mousePosition = GuiPoint(), button = System.Array.IndexOf(held, true) });
        }
        public static void Press(int button)
        {
            held[button] = down[button] = true;
            // A press soon after the last one, at about the same place, counts on (a double click).
            clicks = Time.time - lastClickTime < 0.3f && (mouse - lastClickPos).magnitude < 5f ? clicks + 1 : 1;
            lastClickTime = Time.time;
            lastClickPos = mouse;
            events.Add(new Event { type = EventType.MouseDown, button = button, clickCount = clicks, mousePosition = GuiPoint() });
        }
        public static void Release(int button)
        {
            held[button] = false;
            up[button] = true;
            events.Add(new Event { type = EventType.MouseUp, button = button, clickCount = clicks, mousePosition = GuiPoint() });
        }
        public static void Scroll(float delta)
        {
            axes["Mouse ScrollWheel"] = delta;
            events.Add(new Event { type = EventType.ScrollWheel, delta = new Vector2(0f, -delta), mousePosition = GuiPoint() });
        }
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keys.Add(key);
            else keys.Remove(key);
        }
        static Vector2 GuiPoint() { return new Vector2(mouse.x, Screen.height - mouse.y); }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
            axes.Clear();
            events.Clear();
        }
        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) held[i] = false;
            keys.Clear();
            touches.Clear();
            mouse = Vector3.zero;
            lastClickTime = -10f;
        }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }

    /// <summary>
    /// Event has no Use, keyCode or modifiers here, unlike Unity's Event.
    /// </summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }

        /// <summary>The events OnGUI sees this frame: the input's, then Layout and Repaint.</summary>
        internal static List<Event> ForFrame()
        {
            var list = Input.events.ToList();
            list.Add(new Event { type = EventType.Layout });
            list.Add(new Event { type = EventType.Repaint });
            return list;
        }
    }
}
