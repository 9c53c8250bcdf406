/*
 * One series entry in a list. Awake finds its child UILabel, SetData names the GameObject by
 * series id and shows the series name, and SetColor and SetFont restyle the label.
 */
using UnityEngine;
using CS.Data.Left;
using CS.UI.Left.SeriousAndProduce;
using CS.Data.SpaceData;

public class SeriousItem : MonoBehaviour
{
    // 系列标签
    UILabel label;

    // 设置系列数据
    public void SetData(SeriousItemData seriousItemData)
    {
        // The GameObject takes the series id as its name.
        gameObject.name = seriousItemData.seriousId;
        if (label != null) { label.text = seriousItemData.seriousName; }
    }

    // 设置系列文本颜色
    public void SetColor(Color color)
    {
        // Needs Awake to have found a UILabel among the children.
        label.color = color;
    }

    // 设置系列文本字体
    public void SetFont(UIFont font)
    {
        if (font != null)
        {
            label.bitmapFont = font;
        }
    }

    // Use this for initialization
    void Awake()
    {
        label = GetComponentInChildren<UILabel>();
    }
}
