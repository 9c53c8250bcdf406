// Stand-in for NGUITools: adding children and widgets under a parent (on the parent's layer),
// sizing a widget's BoxCollider, the next free widget depth, and finding parents and the root.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A new empty child of parent, at its origin.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    /// <summary>A copy of prefab (keeping its name) as a child of parent, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(go, parent);
        return go;
    }

    /// <summary>A new child holding a T, named after T without its "UI" prefix (UILabel: "Label").</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        string name = typeof(T).Name;
        go.name = name.StartsWith("UI") ? name.Substring(2) : name;
        return go.AddComponent<T>();
    }

    /// <summary>A new child widget of 100 x 100 drawn above the widgets already under go.</summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>One more than the highest depth of the widgets under go (itself included); 0 when none.</summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
            if (w.depth > depth) depth = w.depth;
        return depth + 1;
    }

    /// <summary>
    /// Gives go a BoxCollider (or keeps its own) covering its widget, or the widgets under it,
    /// in go's local space. Widgets are centred on their object.
    /// </summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        UIWidget own = go.GetComponent<UIWidget>();
        UIWidget[] widgets = own != null ? new[] { own } : go.GetComponentsInChildren<UIWidget>(true);
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        for (int i = 0; i < widgets.Length; i++)
        {
            Transform t = widgets[i].transform;
            Vector3 a = go.transform.InverseTransformPoint(t.TransformPoint(new Vector3(-widgets[i].width / 2f, -widgets[i].height / 2f, 0f)));
            Vector3 b = go.transform.InverseTransformPoint(t.TransformPoint(new Vector3(widgets[i].width / 2f, widgets[i].height / 2f, 0f)));
            Bounds wb = new Bounds(Vector3.zero, Vector3.zero);
            wb.SetMinMax(Vector3.Min(a, b), Vector3.Max(a, b));
            if (i == 0) bounds = wb;
            else bounds.Encapsulate(wb);
        }
        box.center = bounds.center;
        box.size = new Vector3(bounds.size.x, bounds.size.y, 0f);
        return box;
    }

    /// <summary>The first T on go or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>The topmost parent of go.</summary>
    public static GameObject GetRoot(GameObject go)
    {
        return go == null ? null : go.transform.root.gameObject;
    }
}
