/*
 * Collects a room's length, width and height in millimetres. Awake fills in 6000, 6000 and 3500
 * and caps typed length and width at 15000. On confirm, the panel hides itself and zooms the main
 * camera to fit the longer side. It then raises sendPointToManager with four rectangle corners in
 * metres, and DrawRoomManager subscribes its getPoint to that event.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.BRATALIN;
using CS.CreateSpace.Space;

namespace CS.UI.Right.DrawRoom
{
    public class InputParameterManager : MonoBehaviour
    {
        /// <summary>
        /// 长度文本
        /// </summary>
        public UILabel legthText;
        /// <summary>
        /// 宽度
        /// </summary>
        public UILabel widthText;
        /// <summary>
        /// 高度
        /// </summary>
        public UILabel heightText;
        /// <summary>
        /// 提示文本
        /// </summary>
        public UILabel alertText;

        /// <summary>
        /// 确定按钮
        /// </summary>
        public UISprite sureButton;
        /// <summary>
        /// 长度输入面板
        /// </summary>
        private UIInput mLength;
        /// <summary>
        /// 宽度输入面板
        /// </summary>
        private UIInput mWidth;
        /// <summary>
        /// 高度输入面板
        /// </summary>
        private UIInput mHeigth;


        /// <summary>
        /// 长度
        /// </summary>
        private int length;
        /// <summary>
        /// 宽度
        /// </summary>
        private int width;

        /// <summary>
        /// 换算系数 单位：mm
        /// </summary>
        private float rate = 1000;
        //字符最大值
        private int maxNumder = 15000;

        void Awake()
        {
            UIEventListener.Get(sureButton.gameObject).onClick = clickSureButton;
            legthText.text = "6000";
            widthText.text = "6000";
            heightText.text = "3500";

            // The inputs are found by child name. Height gets no change handler, so it is limited
            // only in getPointList.
            mLength = TransformHelper.FindChild(transform, "LegthText").GetComponent<UIInput>();
            mWidth = TransformHelper.FindChild(transform, "widthText").GetComponent<UIInput>();
            mHeigth = TransformHelper.FindChild(transform, "HeightText").GetComponent<UIInput>();

            if (mLength != null)
            {
                EventDelegate.Add(mLength.onChange, OnchangeLength);
            }
            if (mWidth != null)
            {
                EventDelegate.Add(mWidth.onChange, OnchangeWidth);
            }
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="go"></param>
        private void clickSureButton(GameObject go)
        {
            gameObject.SetActive(false);
            length = int.Parse(legthText.text);
            width = int.Parse(widthText.text);
            if (length >= width)
            {
                // Two thirds of the longer side in metres: 6000 gives 4, 1200 gives 0.8.
                Camera.main.orthographicSize = length / 1000f * 2 / 3;
            }
            else
            {
                // For example, width 9000 and length 6000 give a size of 9 / 1000 · 1000 · 2 / 3 =
                // 6.
                Camera.main.orthographicSize = width / 1000f * 2 / 3;
            }
            if (sendPointToManager != null)
            {
                // The event is checked for subscribers before it is raised.
                sendPointToManager(getPointList());
            }
        }
        /// <summary>
        /// 获取点集
        /// </summary>
        /// <returns></returns>
        private List<Vector3> getPointList()
        {
            List<Vector3> list = new List<Vector3>();
            // Millimetres become metres by dividing by rate. Zero or negative values fall back to
            // 6, 6 and 3, sides above 50 become 20, and height above 10 becomes 10.
            float x = float.Parse(legthText.text) / rate;
            float z = float.Parse(widthText.text) / rate;
            float h = float.Parse(heightText.text) / rate;
            if (z < 1e-10) { z = 6; }
            if (x < 1e-10) { x = 6; }
            if (h < 1e-10) { h = 3; }
            if (z > 50)
            {
                z = 20;
            }
            if (x > 50)
            {
                x = 20;
            }
            if (h > 10)
            {
                h = 10;
            }
            // Width runs along y and height is carried in z. The corners go top-left, top-right,
            // bottom-right, bottom-left, with the origin a third of the way across and two fifths
            // down. For 6000, 6000 and 3500 the corners are (-2, 2.4, 3.5), (4, 2.4, 3.5), (4,
            // -3.6, 3.5) and (-2, -3.6, 3.5).
            list.Add(new Vector3(-2 * x / 6, 2 * z / 5, h));
            list.Add(new Vector3(4 * x / 6, 2 * z / 5, h));
            list.Add(new Vector3(4 * x / 6, -3 * z / 5, h));
            list.Add(new Vector3(-2 * x / 6, -3 * z / 5, h));
            return list;
        }



        public delegate void SendPoint(List<Vector3> list);
        /// <summary>
        /// Raised by clickSureButton with the corner list from getPointList.
        /// </summary>
        public event SendPoint sendPointToManager;

        public void OnchangeLength()
        {
            if (mLength.value == string.Empty)
            {
                return;
            }
            // Writing 15000 back raises onChange again. That second pass is not above the cap, so
            // it stops.
            if (int.Parse(mLength.value) > maxNumder)
            {
                MessageTool.Prompted("长度不能大于"+maxNumder.ToString()+"mm");
                mLength.value = maxNumder.ToString();
            }

        }

        public void OnchangeWidth()
        {
            if (mWidth.value == string.Empty)
            {
                return;
            }
            // Same cap as length: values above 15000 mm are reported and replaced with 15000.
            if (int.Parse(mWidth.value) > maxNumder)
            {
                MessageTool.Prompted("宽度不能大于"+maxNumder.ToString()+"mm");
                mWidth.value = maxNumder.ToString();
            }

        }
    }
}
