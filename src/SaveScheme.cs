/*
 * Runs a save dialog for a scheme name: the confirm button writes through ModelDataReadAndWrite,
 * the prompt label reports the result, and a success records the name and hides the dialog after
 * one second. The win flag blocks further confirms during that second, and clicking the background
 * collider cancels the dialog.
 */
using UnityEngine;
using System.Collections;

public class SaveScheme:MonoBehaviour
{
     GameObject cancel;//取消事件
     UIInput mInput;
     UIButton mButtonAffirm;      
     UILabel mPrompt;//保存状态下的提示句
     public bool win;//保存成功的情况下
    #region 保存
    private void Awake()
    {
        cancel =  TransformHelper.FindChild(transform, "bgCollider").gameObject;
        mInput = TransformHelper.FindChild(transform, "Input").GetComponent<UIInput>();
        mButtonAffirm = TransformHelper.FindChild(transform, "Button_affirm").GetComponent<UIButton>();
        mPrompt = TransformHelper.FindChild(transform, "Prompt").GetComponent<UILabel>();
        EventDelegate.Add(mButtonAffirm.onClick, new EventDelegate.Callback(OnAffirmButtonClick));
        EventDelegate.Add(mInput.onChange, new EventDelegate.Callback(InputOnChang));

        UIEventListener.Get(cancel).onClick = Cancel;
    }

    //确认保存方案
    public void OnAffirmButtonClick()
    {
        // Ignores clicks while a successful save is closing the dialog.
        if (win)
        {
            return;
        }
            if (mInput.value == string.Empty)
        {
            mPrompt.text = "方案名不能为空";

            return;
           
        }
        //存档
        int writeFlag = ModelDataReadAndWrite.Instance.Write(mInput.value,true);
        // 0 is handled as success, 1 as failure and 2 as a name already taken; any other value
        // leaves the prompt unchanged.
        switch (writeFlag)
        {
            case 0:
                ModelDataReadAndWrite.Instance.fileName = mInput.value;
                mPrompt.text = "保存成功";
                // SaveWin runs up to its first yield at once, so win is already true before
                // AddScenario runs.
                StartCoroutine(SaveWin());
                RecordScenarioList.Instance.AddScenario(mInput.value);
                break;
            case 1:
                mPrompt.text = "保存失败";
                break;
            case 2:
                mPrompt.text = "保存失败，该名称已存在";
                break;
        }

       
    }

    public void InputOnChang()
    {
        if (mPrompt.text!=string.Empty)
        {
            mPrompt.text = string.Empty;
        }
    }

    public void  Cancel(GameObject go)
    {
        mPrompt.text = string.Empty;

        mInput.value = string.Empty;

        // Hiding the box stops SaveWin, which would have cleared win.
        win = false;

        gameObject.SetActive(false);
    }
    #endregion
    #region 保存成功
    /// <summary>
    /// Sets win for the one-second delay, then hides the dialog and clears its input and prompt.
    /// </summary>
    public IEnumerator SaveWin()
    {
        win = true;
        
        yield return new WaitForSeconds(1);

        gameObject.SetActive(false);
        mInput.value = string.Empty;
        mPrompt.text = string.Empty;

        win = false;
    }
    #endregion
}
