// Stand-in for NGUI's widgets (UIWidget, UISprite, UITexture, UILabel), the assets they name
// (UIAtlas, UIFont) and NGUIText.dynamicFont. Nothing is drawn: the widgets keep their state
// (text, colour, size, depth, sprite, texture), and a widget with autoResizeBoxCollider keeps its
// BoxCollider the size of the widget.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    [SerializeField] int mDepth;
    [SerializeField] bool mAutoResize;

    public int width { get { return mWidth; } set { mWidth = value; ResizeCollider(); } }
    public int height { get { return mHeight; } set { mHeight = value; ResizeCollider(); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float alpha { get { return color.a; } set { color.a = value; } }

    /// <summary>When on, the object's BoxCollider follows the widget's size.</summary>
    public bool autoResizeBoxCollider
    {
        get { return mAutoResize; }
        set { mAutoResize = value; ResizeCollider(); }
    }

    /// <summary>Sizes the widget to its content's pixel size.</summary>
    public virtual void MakePixelPerfect() { }

    void ResizeCollider()
    {
        if (mAutoResize && GetComponent<BoxCollider>() != null) NGUITools.AddWidgetCollider(gameObject);
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Font trueTypeFont;
    public UIFont bitmapFont;
}

/// <summary>A sprite sheet; the scripts only hand it on.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>A bitmap font drawn from an atlas.</summary>
public class UIFont : MonoBehaviour
{
    public UIAtlas atlas;
}

public static class NGUIText
{
    /// <summary>The dynamic font of the label being printed; none until a label sets it.</summary>
    public static Font dynamicFont;
}
