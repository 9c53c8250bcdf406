// Stand-in for NGUI's layout pieces: UIGrid lays its active children out in cells, UIPanel keeps
// its depth, alpha and clip offset, UIAnchor puts its object at a side of the screen, and
// UIDragScrollView marks a widget whose drags would scroll a scroll view (no script here uses a
// scroll view, so it holds nothing).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells in a row (Horizontal) or column (Vertical) before the next one; 0 for no limit.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>Set to have the grid laid out again on its next update.</summary>
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>The children in the layout, in hierarchy order.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    /// <summary>Places child i at column i % maxPerLine, row i / maxPerLine (swapped for Vertical).</summary>
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = list[i].localPosition.z;
            if (arrangement == Arrangement.Horizontal) list[i].localPosition = new Vector3(cellWidth * along, -cellHeight * across, z);
            else list[i].localPosition = new Vector3(cellWidth * across, -cellHeight * along, z);
        }
    }

    public void AddChild(Transform t) { AddChild(t, transform.childCount); }

    /// <summary>Makes t a child of the grid at the given place among its children, and lays out.</summary>
    public void AddChild(Transform t, int index)
    {
        if (t.parent != transform) t.parent = transform;
        transform.children.Remove(t);
        transform.children.Insert(index < 0 ? 0 : index > transform.children.Count ? transform.children.Count : index, t);
        Reposition();
    }

    /// <summary>Takes t out of the grid (to the top of the scene) and lays out the rest.</summary>
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        t.parent = null;
        Reposition();
        return true;
    }
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public float alpha = 1f;
    public Vector2 clipOffset;
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    /// <summary>The camera to anchor to; the one that draws this object's layer when none.</summary>
    public Camera uiCamera;
    public Side side = Side.Center;
    public Vector2 pixelOffset;
    public bool runOnlyOnce = true;

    void Update()
    {
        Camera cam = uiCamera != null ? uiCamera : UICamera.FindCameraForLayer(gameObject.layer);
        if (cam == null) return;
        float x = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
            : side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 1f : 0.5f;
        float y = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
            : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
        Vector3 screen = new Vector3(x * Screen.width + pixelOffset.x, y * Screen.height + pixelOffset.y, 0f);
        Vector3 world = cam.ScreenToWorldPoint(screen);
        transform.position = new Vector3(world.x, world.y, transform.position.z);
        if (runOnlyOnce) enabled = false;
    }
}

public class UIDragScrollView : MonoBehaviour
{
}
