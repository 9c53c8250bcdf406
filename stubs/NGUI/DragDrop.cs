// Stand-in for NGUI's UIDragDropItem: an item dragged with the mouse through UICamera's messages.
// OnDragStart begins the drag (on a clone when cloneOnDrag, which then gets the drag), each OnDrag
// moves it by the mouse's move in the world (OnDragDropMove), and OnDragEnd releases it over the
// object under the mouse (OnDragDropRelease), after which a clone is destroyed.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    /// <summary>Drag a copy and leave this item in place.</summary>
    public bool cloneOnDrag;

    // Runtime state, not copied with the object (Unity copies only serialized fields).
    [System.NonSerialized] bool dragging, isClone;
    [System.NonSerialized] Vector3 lastWorld;

    void OnDragStart()
    {
        if (!enabled || dragging) return;
        if (!cloneOnDrag)
        {
            StartDragging();
            return;
        }
        GameObject clone = NGUITools.AddChild(transform.parent == null ? null : transform.parent.gameObject, gameObject);
        clone.transform.localPosition = transform.localPosition;
        clone.transform.localRotation = transform.localRotation;
        clone.transform.localScale = transform.localScale;
        UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
        item.isClone = true;
        UICamera.DragOn(clone);
        item.StartDragging();
    }

    void StartDragging()
    {
        dragging = true;
        lastWorld = MouseInWorld(UICamera.pressPosition);
        OnDragDropStart();
    }

    /// <summary>The drag begins: the item's collider is turned off so that what lies under it can be found.</summary>
    protected virtual void OnDragDropStart()
    {
        Collider c = GetComponent<Collider>();
        if (c != null) c.enabled = false;
    }

    void OnDrag(Vector2 delta)
    {
        if (!dragging) return;
        Vector3 now = MouseInWorld(Input.mousePosition);
        OnDragDropMove(now - lastWorld);
        lastWorld = now;
    }

    /// <summary>Moves the item by the mouse's move in the world.</summary>
    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.position = transform.position + delta;
    }

    void OnDragEnd()
    {
        if (!dragging) return;
        dragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>The item is let go over surface (null over nothing): a clone goes away, the item takes clicks again.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        Collider c = GetComponent<Collider>();
        if (c != null) c.enabled = true;
        if (isClone) Destroy(gameObject);
        else
        {
            UIGrid grid = transform.parent == null ? null : transform.parent.GetComponent<UIGrid>();
            if (grid != null) grid.repositionNow = true;
        }
    }

    /// <summary>A screen point on the plane through the item facing the camera that draws it.</summary>
    Vector3 MouseInWorld(Vector3 screen)
    {
        Camera cam = UICamera.FindCameraForLayer(gameObject.layer);
        if (cam == null) return transform.position;
        Ray ray = cam.ScreenPointToRay(screen);
        Vector3 normal = cam.transform.forward;
        float along = Vector3.Dot(ray.direction, normal);
        if (Mathf.Abs(along) < 1e-6f) return transform.position;
        return ray.origin + ray.direction * (Vector3.Dot(transform.position - ray.origin, normal) / along);
    }
}
