// Stand-in for NGUI's input widgets: UIInput (text value, validation of typed characters,
// characterLimit, onChange on every change, the label's starting text shown while the value is
// empty), UIToggle (on/off, radio groups, onChange, clicked to switch), UIPopupList (items and the
// chosen value, onChange) and UIScrollBar (value from 0 to 1, onChange, set by pressing or dragging
// along its background).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Integer, Float }

    /// <summary>The input whose onChange is running.</summary>
    public static UIInput current;
    /// <summary>The label that shows the value.</summary>
    public UILabel label;
    public Validation validation = Validation.None;
    /// <summary>Most characters a user can type; 0 for no limit.</summary>
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    /// <summary>The label's text when the input starts (or is first set): shown while the value is empty.</summary>
    string mDefaultText;

    public string value
    {
        get { return mValue; }
        set
        {
            Init();
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value == "" ? mDefaultText : value;
            EventDelegate.Execute(ref current, this, onChange);
        }
    }

    void Start() { Init(); }

    void Init()
    {
        if (mDefaultText == null && label != null) mDefaultText = label.text;
    }

    /// <summary>
    /// Types text at the end of the value as a user does, one character at a time: characters that
    /// the validation refuses, or past characterLimit, are dropped. A disabled input takes nothing.
    /// </summary>
    public void Insert(string text)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        foreach (char ch in text)
        {
            if (characterLimit > 0 && mValue.Length >= characterLimit) return;
            if (Accepts(mValue, ch)) value = mValue + ch;
        }
    }

    bool Accepts(string text, char ch)
    {
        bool digit = ch >= '0' && ch <= '9';
        if (validation == Validation.Integer) return digit || (ch == '-' && text.Length == 0);
        if (validation == Validation.Float) return digit || (ch == '-' && text.Length == 0) || (ch == '.' && !text.Contains("."));
        return true;
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;
    /// <summary>Toggles of the same non-zero group are a radio group: one on at a time.</summary>
    public int group;
    /// <summary>Shown (alpha 1) while the toggle is on, hidden (alpha 0) while off.</summary>
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool isActive, begun;

    public bool value
    {
        get { return begun ? isActive : startsActive; }
        set
        {
            if (!begun) startsActive = value;
            else if (value != isActive && (value || group == 0 || optionCanBeNone)) Set(value);
        }
    }

    void Start()
    {
        begun = true;
        isActive = startsActive;
        if (activeSprite != null) activeSprite.alpha = isActive ? 1f : 0f;
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (state && group != 0)
            foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                if (other != this && other.group == group && other.isActive) other.Set(false);
        isActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        EventDelegate.Execute(ref current, this, onChange);
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    /// <summary>The chosen item while onChange runs; the choice is cleared after it (NGUI keeps it only when
    /// keepValue is set, which nothing here sets), so choosing the same item again runs onChange again.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            EventDelegate.Execute(ref current, this, onChange);
            mSelectedItem = null;
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIScrollBar current;
    /// <summary>The track: a press or drag on it (or on the thumb) sets the value from the mouse's place along it.</summary>
    public UIWidget backgroundWidget;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(ref current, this, onChange);
        }
    }

    void Start()
    {
        foreach (UIWidget w in new[] { backgroundWidget, foregroundWidget })
        {
            if (w == null) continue;
            UIEventListener listener = UIEventListener.Get(w.gameObject);
            listener.onPress += OnPressBar;
            listener.onDrag += OnDragBar;
        }
    }

    void OnPressBar(GameObject go, bool pressed) { if (pressed) ValueFromMouse(); }
    void OnDragBar(GameObject go, Vector2 delta) { ValueFromMouse(); }

    void ValueFromMouse()
    {
        Camera cam = backgroundWidget == null ? null : UICamera.FindCameraForLayer(backgroundWidget.gameObject.layer);
        if (cam == null || backgroundWidget.width <= 0) return;
        Vector3 local = backgroundWidget.transform.InverseTransformPoint(cam.ScreenToWorldPoint(Input.mousePosition));
        value = local.x / backgroundWidget.width + 0.5f;
    }
}
