/*
 * Exit confirmation dialog whose Yes and No buttons act according to compileState. With it false,
 * Yes quits at once and No only hides the dialog. With it true, Yes writes the scene to
 * ModelDataReadAndWrite's current fileName, the name LoadScheme sets when a project is loaded, and
 * then quits, while No quits without writing. The close button and the background both just hide
 * the dialog.
 */
using CS.UI.Logic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CS.UI
{
    public class CloseExit : MonoBehaviour
    {
        UIButton mButtonYes;
        UIButton mButtonNo;
        UIButton mButtonClose;
        UILabel mLabelDes;
        UIButton closeBg;
        /// <summary>
        /// Public flag set from outside; the dialog reads it but never changes it.
        /// </summary>
        public bool compileState = false;

        void Awake()
        {
            mButtonYes = TransformHelper.FindChild(transform, "ButtonYes").GetComponent<UIButton>();
            mButtonNo = TransformHelper.FindChild(transform, "ButtonNo").GetComponent<UIButton>();
            mButtonClose = TransformHelper.FindChild(transform, "ButtonCancel").GetComponent<UIButton>();
            mLabelDes = TransformHelper.FindChild(transform, "LabelDescribe").GetComponent<UILabel>();
            closeBg = TransformHelper.FindChild(transform, "Bg-1").GetComponent<UIButton>();

            if (mButtonYes != null)
            {
                EventDelegate.Add(mButtonYes.onClick, OnClickButtonYes);
            }

            if (mButtonNo != null)
            {
                EventDelegate.Add(mButtonNo.onClick, OnClickButtonNo);
            }
            if (mButtonClose != null)
            {
                EventDelegate.Add(mButtonClose.onClick, OnClickButtonClose);
            }
            if (closeBg != null)
            {
                EventDelegate.Add(closeBg.onClick, OnClickButtonClose);
            }
        }

        public void OnClickButtonYes()    //普通对话框点击后的效果
        {
            if (compileState)
            {
                StartCoroutine(Save());
            }
            else
            {
                Application.Quit();
            }
        }

        public void OnClickButtonNo()     //普通对话框点击取消后的效果
        {
            if (!compileState)
            {
                OnClickButtonClose();
            }
            else
            {
                Application.Quit();
            }
        }

        public void OnClickButtonClose()
        {
            gameObject.SetActive(false);
        }

        public void SetLabelDescribe(string describe)
        {
            // mLabelDes must have been found in Awake.
            mLabelDes.text = describe;
        }

        /// <summary>
        /// Runs only through StartCoroutine, and quits one frame after the write returns.
        /// </summary>
        IEnumerator Save()
        {
                ModelDataReadAndWrite.Instance.Write(ModelDataReadAndWrite.Instance.fileName, false);
            yield return null;
            Application.Quit();
        }
    }
}
