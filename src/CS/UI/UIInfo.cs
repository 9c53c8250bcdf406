/*
 * Product info panel that fills labels and a picture from an item's data and sizes. Awake looks up
 * the child widgets by name and tags the panel as UI. SetInfo writes the type, price, series and
 * name and shows the picture. If there is no icon, it hides the picture and shifts the label
 * background instead. SetStandard writes the length, width and height and turns off the camera's
 * SelectObject. The close button hides the panel and turns SelectObject back on, so picking is off
 * only while the panel is open.
 */
using CS.Data;
using CS.Drag;
using UnityEngine;
using CS.Data.Left;


namespace CS.UI
{
    /// <summary>
    /// 产品信息
    /// </summary>
    public class UIInfo :  MonoBehaviour
    {

        /// <summary>
        /// 产品型号
        /// </summary>
        UILabel mLabel_Type;
        /// <summary>
        /// 产品单价
        /// </summary>
        UILabel mLabel_Price;
        /// <summary>
        /// 产品系列
        /// </summary>
        UILabel mLabel_Series;
        /// <summary>
        /// 产品长度
        /// </summary>
        UILabel mLabel_Length;
        /// <summary>
        /// 产品宽度
        /// </summary>
        UILabel mLabel_Wide;
        /// <summary>
        /// 产品高度
        /// </summary>
        UILabel mLabel_High;
        /// <summary>
        /// 产品名称
        /// </summary>
        UILabel mLabel_Name;
        /// <summary>
        /// 产品图
        /// </summary>
        UITexture mSprite_Texture;
        //文本背光
        Transform label_Back;
        //label初始坐标
        Vector3 initPos;

        /// <summary>
        /// 退出按钮
        /// </summary>
        GameObject mButton_Back;
        //关掉Raycast
        SelectObject selectObject;

        void Awake()
        {
            InitializeLabel();
            // Tags the panel and all its children with the UI tag.
            TransformHelper.AddTagAll(SceneInfo.uiTag, gameObject);
        }

        /// <summary>
        /// 初始化属性
        /// </summary>
        void InitializeLabel()
        {
            selectObject = Camera.main.GetComponent<SelectObject>();
            mLabel_Type = TransformHelper.FindChild(transform, "Label_type").GetComponent<UILabel>();
            mLabel_Price = TransformHelper.FindChild(transform, "Label_price").GetComponent<UILabel>();
            mLabel_Series = TransformHelper.FindChild(transform, "Label_series").GetComponent<UILabel>();
            mLabel_Length = TransformHelper.FindChild(transform, "Label_length").GetComponent<UILabel>();
            mLabel_Wide = TransformHelper.FindChild(transform, "Label_Wile").GetComponent<UILabel>();
            mLabel_High = TransformHelper.FindChild(transform, "Label_high").GetComponent<UILabel>();
            mLabel_Name = TransformHelper.FindChild(transform, "ProduceName").GetComponent<UILabel>();
            mSprite_Texture = transform.FindChild("Texture").GetComponent<UITexture>();
            label_Back = transform.FindChild("Label_BackGround");
            // Saved so that SetInfo can move the label background back after NoTextureState has
            // shifted it.
            initPos = label_Back.localPosition;

            mButton_Back = transform.FindChild("Sprite_close").gameObject;

            if (mButton_Back != null)
            {
                UIEventListener.Get(mButton_Back).onClick = OnClickCancel;
            }
        }

        void FinChilds(UILabel label, string name)
        {
            label = transform.FindChild(name).GetComponent<UILabel>();
        }

        /// <summary>
        /// 赋值产品的信息
        /// </summary>
        public void SetInfo(ProduceItemData itemData)
        {
            if (mLabel_Type != null)
            {
                mLabel_Type.text = itemData.productID;
            }
            if (mLabel_Price != null)
            {
                mLabel_Price.text = itemData.price.ToString();
            }
            if (mLabel_Series != null)
            {
                mLabel_Series.text = itemData.seriousID;
            }
            if (mLabel_Name != null)
            {
                mLabel_Name.text = itemData.productName;
            }
            if (mSprite_Texture != null && itemData.icon != null)
            {
                mSprite_Texture.gameObject.SetActive(true);
                // Restores the background position in case an earlier item without a picture moved
                // it.
                label_Back.localPosition = initPos;
                // The picture is loaded through SelectModel by product type and icon.
                mSprite_Texture.mainTexture = SelectModel.Instance.LoadTexture(itemData.produceType, itemData.icon);
            }
            else
            {
                NoTextureState();
            }
        }
        /// <summary>
        /// 赋值产品的标准数据
        /// </summary>
        public void SetStandard(Vector3 scale)
        {
            if (mLabel_Length != null)
            {
                // The input is a size in model units. Multiplying by sizeUnit and casting to int
                // drops the fraction, so 1259.7 shows as 1259. Only the length uses Abs, so a
                // mirrored item still shows a positive length.
                mLabel_Length.text = ((int)(Mathf.Abs(scale.x) * SceneInfo.sizeUnit)).ToString();
            }
            if (mLabel_Wide != null)
            {
                mLabel_Wide.text = ((int)(scale.z * SceneInfo.sizeUnit)).ToString();
            }
            if (mLabel_High != null)
            {
                mLabel_High.text = ((int)(scale.y * SceneInfo.sizeUnit)).ToString();
            }
            if (selectObject != null)
            {
                // Picking stays off while the panel is shown, and OnClickCancel turns it back on.
                selectObject.enabled = false;
            }
        }

        /// <summary>
        /// 无图片时UI的状态
        /// </summary>
        void NoTextureState()
        {
            if (mSprite_Texture != null)
            {
                mSprite_Texture.gameObject.SetActive(false);
            }
            if (label_Back != null)
            {
                // Without a picture, the background moves to a fixed x and keeps its y and z.
                label_Back.localPosition = new Vector3(-735, label_Back.localPosition.y, label_Back.localPosition.z);
            }
        }

        public void OnClickCancel(GameObject go)
        {
            this.gameObject.SetActive(false);
            // Relies on Awake having found SelectObject on the main camera.
            selectObject.enabled = true;
        }

    }

}
