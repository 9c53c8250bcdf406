// Stand-in for NGUI's event side: EventDelegate (a call kept as target + method name, so that a
// copied object calls its own copy), UIButton, UIEventListener and UICamera, which raycasts under
// the mouse through the cameras that carry it and turns the left mouse button into the messages
// OnHover, OnPress, OnClick, OnDoubleClick, OnDragStart, OnDrag, OnDragEnd and OnDrop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    [NonSerialized] Callback callback;

    public EventDelegate() { }
    public EventDelegate(Callback call)
    {
        callback = call;
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
    }

    bool Matches(Callback call)
    {
        if (callback != null) return callback == call;
        return target != null && ReferenceEquals(target, call.Target) && methodName == call.Method.Name;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
            return;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        MethodInfo m = Player.FindMethod(target.GetType(), methodName, 0);
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
            return;
        }
        try { m.Invoke(target, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    /// <summary>Runs the list with the sender as its class's `current`, as NGUI sets it during the calls.</summary>
    internal static void Execute<T>(ref T current, T sender, List<EventDelegate> list) where T : class
    {
        T before = current;
        current = sender;
        Execute(list);
        current = before;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++) list[i].Execute();
    }

    /// <summary>Adds the callback to the list unless it is already there.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list)
            if (d.Matches(callback)) return d;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;

    /// <summary>The sprite shown in the normal state; setting it shows it on the button's UISprite.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    /// <summary>Whether the button takes clicks: enabled, with its collider (if any) enabled.</summary>
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
        }
    }

    void OnClick()
    {
        if (!isEnabled) return;
        EventDelegate.Execute(ref current, this, onClick);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnPress(bool pressed) { if (onPress != null) onPress(gameObject, pressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>
/// On a camera, makes the colliders it sees receive mouse events. UI cameras (eventType UI_3D)
/// pick the hit widget of the highest depth, world cameras the nearest hit; cameras are tried from
/// the highest depth down. One UICamera a frame reads the left mouse button from Input.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum EventType { World_3D, UI_3D }

    public EventType eventType = EventType.UI_3D;
    /// <summary>Layers whose colliders get events (with the camera's culling mask).</summary>
    public int eventReceiverMask = -1;

    public const float DragThreshold = 5f;
    public const float DoubleClickTime = 0.25f;

    /// <summary>The last hit found by Raycast.</summary>
    public static RaycastHit lastHit;
    /// <summary>The object under the mouse, as of this frame's event pass.</summary>
    public static GameObject hoveredObject;

    static Camera lastCamera;
    static GameObject pressed, dragged, lastClicked;
    static bool dragStarted;
    static Vector3 pressPos, lastPos;
    static float lastClickTime = -10f;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The camera of the first UICamera: the UI camera of the highest depth.</summary>
    public static Camera mainCamera
    {
        get
        {
            UICamera first = List().FirstOrDefault();
            return first != null ? first.cachedCamera : null;
        }
    }

    /// <summary>The camera that made the last hit (the main UI camera before any).</summary>
    public static Camera currentCamera { get { return lastCamera != null ? lastCamera : mainCamera; } }

    /// <summary>The enabled UICameras with an enabled camera, highest depth first.</summary>
    static List<UICamera> List()
    {
        return FindObjectsOfType<UICamera>()
            .Where(c => c.cachedCamera != null && c.cachedCamera.enabled)
            .OrderByDescending(c => c.cachedCamera.depth).ToList();
    }

    /// <summary>The camera that draws the given layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (UICamera c in List())
            if ((c.cachedCamera.cullingMask & (1 << layer)) != 0) return c.cachedCamera;
        return mainCamera;
    }

    /// <summary>The screen point of an object's position, seen by the camera that draws it.</summary>
    public static Vector3 ScreenPointOf(GameObject go)
    {
        Camera cam = FindCameraForLayer(go.layer);
        return cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
    }

    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        hit = default(RaycastHit);
        // As NGUI, a camera takes only points on its screen (here each camera has the whole screen).
        if (inPos.x < 0f || inPos.y < 0f || inPos.x > Screen.width || inPos.y > Screen.height) return false;
        foreach (UICamera uc in List())
        {
            Camera cam = uc.cachedCamera;
            Ray ray = cam.ScreenPointToRay(inPos);
            int mask = cam.cullingMask & uc.eventReceiverMask;
            bool found;
            if (uc.eventType == EventType.World_3D) found = Physics.Raycast(ray, out hit, float.PositiveInfinity, mask);
            else found = TopWidgetHit(ray, mask, out hit);
            if (!found) continue;
            lastHit = hit;
            lastCamera = cam;
            return true;
        }
        hit = default(RaycastHit);
        return false;
    }

    static bool TopWidgetHit(Ray ray, int mask, out RaycastHit hit)
    {
        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, mask);
        hit = default(RaycastHit);
        if (hits.Length == 0) return false;
        hit = hits.OrderByDescending(h => RaycastDepth(h.collider.gameObject)).ThenBy(h => h.distance).First();
        return true;
    }

    /// <summary>The depth of the object's widget, or of the highest widget below it.</summary>
    static int RaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null) return w.depth;
        UIWidget[] below = go.GetComponentsInChildren<UIWidget>();
        return below.Length == 0 ? 0 : below.Max(x => x.depth);
    }

    void Update()
    {
        if (List().FirstOrDefault() != this) return;
        Vector3 pos = Input.mousePosition;
        RaycastHit hit;
        GameObject under = Raycast(pos, out hit) ? hit.collider.gameObject : null;
        if (pressed == null && under != hoveredObject)
        {
            Notify(hoveredObject, "OnHover", false);
            Notify(under, "OnHover", true);
        }
        hoveredObject = under;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = under;
            dragStarted = false;
            pressPos = lastPos = pos;
            Notify(pressed, "OnPress", true);
        }
        if (pressed != null && pos != lastPos) Move(pos);
        if (Input.GetMouseButtonUp(0)) Release(under);
    }

    static void Move(Vector3 pos)
    {
        if (!dragStarted && (pos - pressPos).magnitude > DragThreshold)
        {
            dragStarted = true;
            dragged = pressed;
            Notify(dragged, "OnDragStart", null);
        }
        if (dragStarted) Notify(dragged, "OnDrag", (Vector2)(pos - lastPos));
        lastPos = pos;
    }

    static void Release(GameObject under)
    {
        GameObject wasPressed = pressed, wasDragged = dragged;
        bool wasDrag = dragStarted;
        pressed = dragged = null;
        dragStarted = false;
        if (wasDrag) Notify(wasDragged, "OnDragEnd", null);
        Notify(wasPressed, "OnPress", false);
        if (wasDrag) Notify(under, "OnDrop", wasDragged);
        else if (wasPressed != null && under == wasPressed) SendClick(wasPressed);
    }

    static void SendClick(GameObject go)
    {
        bool second = go == lastClicked && Time.time - lastClickTime < DoubleClickTime;
        lastClicked = second ? null : go;
        lastClickTime = Time.time;
        Notify(go, "OnClick", null);
        if (second) Notify(go, "OnDoubleClick", null);
    }

    /// <summary>Where the mouse was pressed for the current drag.</summary>
    internal static Vector3 pressPosition { get { return pressPos; } }

    /// <summary>Makes the drag of this press continue on another object (a drag item's clone).</summary>
    internal static void DragOn(GameObject go) { dragged = go; }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Clicks an object directly, as the event loop does for a press and release on it: OnPress(true),
    /// OnPress(false), OnClick, and OnDoubleClick when it is the second click on it within
    /// DoubleClickTime. False when the object is inactive.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        SendClick(go);
        return true;
    }
}
