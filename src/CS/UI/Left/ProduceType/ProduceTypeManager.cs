/*
 * Runs the product-type tab bar. Each child of the "Grid" child is a button whose GameObject name
 * must be a ProduceTypeEnum member name. A click moves the highlight, shown by each button's
 * "select" child, from the old button to the clicked one. It then stores the button's name as the
 * current type and asks SeriousAndProduceManger to show the panel for that parsed enum value.
 * SetDefaultButton selects a button by enum value, and GetDepth reports whether the current type
 * is "window", which ProduceItem reads when a product is dropped.
 */
using UnityEngine;
using CS.UI.Left.SeriousAndProduce;
using System.Collections.Generic;
using DevelopEngine;

namespace CS.UI.Left.ProduceType
{
    /// <summary>
    /// 产品类型类
    /// </summary>
    public class ProduceTypeManager : MonoSingleton<ProduceTypeManager>
    {
        // 当前按钮
        GameObject current;

        // 产品类型按钮
        Transform grid;  

        public List<GameObject> buttonList = new List<GameObject>(); // 产品类型按钮集合

        private string currentProduceType = string.Empty; // 当前产品类型按钮


        void Awake()
        {
            gameObject.GetComponent<UISprite>().depth = 0;

            grid = TransformHelper.FindChild(this.transform, "Grid");
            if (grid != null)
            {
                int childCount = grid.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    // Every child of the grid becomes a button, and all highlights start hidden,
                    // so no type is selected until a click or SetDefaultButton.
                    UIEventListener.Get(grid.GetChild(i).gameObject).onClick = ClickButton;

                    Transform select = TransformHelper.FindChild(grid.GetChild(i), "select");
                    if (select) { select.gameObject.SetActive(false); }
                }
            }
        }

        /// <summary>
        /// 产品类型点击事件
        /// </summary>

        void ClickButton(GameObject go)
        {
            // Clicking the button that is already selected does nothing, so the panel is not
            // rebuilt.
            if (current == go) { return; }

            if (current)
            {
                Transform select = current.transform.FindChild("select");
                if (select != null) { select.gameObject.SetActive(false); }
            }

            current = go;

            if (current)
            {
                Transform select = current.transform.FindChild("select");
                if (select != null) { select.gameObject.SetActive(true); }

                changeButton(current.name);
            }
        }

        /// <summary>
        /// 设置产品类型默认选项
        /// </summary>
        public void SetDefaultButton(ProduceTypeEnum type = 0)
        {
            Transform button = null;

            if (grid)
            {
                button = TransformHelper.FindChild(grid, type.ToString());
            }

            if (button)
            {
                // If this type is already current, ClickButton would return early because current
                // is the same button. The panel is refreshed directly instead, keeping the
                // highlight as it is.
                if (type.ToString() == currentProduceType)
                {
                    changeButton(currentProduceType);
                }
                else
                {
                    ClickButton(button.gameObject);
                }
            }
        }
        
        /// <summary>
        /// 改变按钮
        /// </summary>
        void changeButton(string buttonName)
        {
            currentProduceType = buttonName;

            ResetCurrentProduceType();
        }

        /// <summary>
        /// 按大类型重设当前按钮
        /// </summary>
        public void ResetCurrentProduceType()
        {
            if (currentProduceType != string.Empty)
            {
                // Enum.Parse throws if the stored button name is not a ProduceTypeEnum member. The
                // button names must therefore match the enum names exactly.
                ProduceTypeEnum type = (ProduceTypeEnum)System.Enum.Parse(typeof(ProduceTypeEnum), currentProduceType);

                SeriousAndProduceManger.Instance.showPanel(type);
            }
        }

        /// <summary>
        /// 检测窗户不放到墙里面
        /// </summary>
        /// <returns>The depth.</returns>
        public bool GetDepth()
        {
            // True only while the "window" tab is current. ProduceItem copies this into a dropped
            // product's depth flag when that flag is still false.
            return currentProduceType == "window";
        }
    } 
}
