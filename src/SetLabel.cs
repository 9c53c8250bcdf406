/*
 * Adds a configured text label under a parent object.
 */
using UnityEngine;

public static class SetLabel {
    /// <summary>
    /// Shared by all calls; after each call it refers to the label created last.
    /// </summary>
    private static UILabel label;
    /// <summary>
    /// 添加一个label
    /// </summary>
    /// <param name="targetP">父物体</param>
    /// <param name="text">text文本</param>
    /// <param name="position">text位置</param>
    /// <param name="fontSize">字体大小</param>
    /// <param name="color">颜色值</param>
    public static void SetUILabel(GameObject targetP, string text, Vector3 position, int fontSize, Color color) {
        // NGUITools.AddChild creates a new UILabel as a child of targetP, so each call adds
        // another label rather than reusing one.
        label = NGUITools.AddChild<UILabel>(targetP);
        label.transform.localPosition = position;
        // Uses NGUIText's dynamic font and a fixed 300x200 size, whatever the text length.
        label.trueTypeFont= NGUIText.dynamicFont;
        label.width = 300;
        label.height = 200;
        label.text = text;
        label.fontSize = fontSize;
        label.color = color;
    }
}
