/*
 * Rotation panel that links the selected scene object to a rotary knob and a numeric angle field.
 * Awake subscribes to the camera's SelectObject click and delete events and to the knob's change
 * event. Selecting an item binds it to the knob, except for wall or ceiling items, which hide the
 * controls and show a notice instead. Typing an angle rotates both the target and the knob, and
 * knob drags write the angle back into the field.
 */
using UnityEngine;
using System;
using CS.Drag;

namespace CS.UI
{
    public class UIRotate : MonoBehaviour
    {
        Transform currTarget;
        SelectObject selectObject;
        DragRotate rotateLevel;
        GameObject noLabel;
        UIInput inputAngle;
        UILabel labelAngle;

        void Awake()
        {
            rotateLevel = TransformHelper.FindChild(transform, "Vernier").GetComponent<DragRotate>();
            noLabel = TransformHelper.FindChild(transform, "NoLabel").gameObject;

            inputAngle = TransformHelper.FindChild(transform, "InputAngle").GetComponent<UIInput>();
            labelAngle = TransformHelper.FindChild(transform, "LabelAngle").GetComponent<UILabel>();
            if (inputAngle != null)
            {
                EventDelegate.Add(inputAngle.onChange, OnChangeAngle);
            }

            selectObject = Camera.main.GetComponent<SelectObject>();
            selectObject.deleteMessage += DeleteTarget;
            selectObject.onClickMessage += SetTarget;
            rotateLevel.OnChange += SetLabelAngle;
        }


        /// <summary>
        /// 设定目标物体
        /// </summary>
        public void SetTarget(GameObject target)
        {
            if (target.GetComponent<Data.ItemData>() != null)
            {
                Data.Left.ProduceItemData data = target.GetComponent<Data.ItemData>().data;
                // Wall and ceiling items cannot be rotated here, and the current target is left as
                // it was.
                if (data.tag == SceneInfo.wallTag || data.tag == SceneInfo.ceilingTag)
                {
                    noLabel.SetActive(true);
                    rotateLevel.gameObject.SetActive(false);
                    inputAngle.gameObject.SetActive(false);
                    return;
                }
            }
           rotateLevel.gameObject.SetActive(true);
           inputAngle.gameObject.SetActive(true);
           noLabel.SetActive(false);
           currTarget = target.transform;
           // The knob's z mirrors the target's y, so drags start from the target's current
           // heading.
           rotateLevel.transform.rotation = Quaternion.Euler(0, 0, currTarget.eulerAngles.y);
           labelAngle.text = currTarget.eulerAngles.y.ToString();
           // Setting Target also re-syncs the knob and raises OnChange, which fills the input
           // field through SetLabelAngle.
           rotateLevel.Target = currTarget;
        }

        /// <summary>
        /// 取消目标物体
        /// </summary>
        public void CancelTarget()
        {
            currTarget = null;
            // Clearing the knob's target stops further drags from turning the removed object.
            rotateLevel.Target = null;
        }


        /// <summary>
        /// 在删除时消除赋值
        /// </summary>
        public void DeleteTarget(GameObject go)
        {
            CancelTarget();
        }


        //角度旋转部分
        public void OnChangeAngle()
        {
            int angle;
            try
            {
                // Empty or non-numeric input is ignored.
                angle = int.Parse(inputAngle.value);
            }
            catch (Exception)
            {
                return;
            }

            // Values above 360 are reduced by 360 until they are at most 360, so 725 gives 5;
            // negative values pass through unchanged.
            while (angle > 360)
            {
                angle -= 360;
            }
            if (currTarget != null)
            {
                currTarget.rotation = Quaternion.Euler(0, angle, 0);
                rotateLevel.transform.rotation = Quaternion.Euler(0, 0, angle);
            }
        }

        public void SetLabelAngle(int angle)
        {
            inputAngle.value = angle.ToString();
        }
    }
}
