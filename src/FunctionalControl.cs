/*
 * Switches the scene between multi-select and single-select by setting three shared singletons:
 * camera movement, SelectObject state and PickerView state. MultiSelect turns camera movement and
 * SelectObject off and PickerView on; Recover sets each back to the opposite value.
 */
using UnityEngine;
using CS.UI;
using CS.UI.Right.LookType;
using CS.BRATALIN.camera;
using CS.Drag;
using CS.BRATALIN;
using DevelopEngine;

public class FunctionalControl
{
    bool isMultiSelect;

    public void Measure() {
        
    }
    /// <summary>
    /// 截图控制
    /// </summary>
    public void Screenshot() {
    }
    /// <summary>
    /// 设置多选状态
    /// </summary>
    public void MultiSelect() {
        MonoSingleton<LookTypeSwitch>.Instance.SetCameraMove(false);
        MonoSingleton<SelectObject>.Instance.ThisState=false;
        MonoSingleton<PickerView>.Instance.ThisState = true;
    }
    /// <summary>
    /// 设置单选状态
    /// </summary>
    public void Recover() {
        MonoSingleton<LookTypeSwitch>.Instance.SetCameraMove(true);
        MonoSingleton<SelectObject>.Instance.ThisState = true;
        MonoSingleton<PickerView>.Instance.ThisState = false;
    }
}
