/*
 * Shows one product's name, price and count in three labels, and raises or lowers the count as the
 * product is added or removed. setText first decides whether this row owns the product: it does if
 * it is empty, or if it already shows the same productID. It changes the row only in that case and
 * returns the result, so the caller can offer the product to the next row when this one refuses.
 * When a removal brings the count to zero, the row is cleared and any product can take it.
 */
using UnityEngine;
using System;

namespace CS.UI.Left.Count
{
    public class CountItem : MonoBehaviour
    {
        public UILabel produceName, producePrice, produceNum;

        /// <summary>
        /// The product this row currently shows. Null means the row is free and will claim whatever
        /// setText is given next.
        /// </summary>
        Data.Left.ProduceItemData oldProduceItemData;

        /// <summary>
        /// Returns true only when this row took the call. addBol true adds one unit; false removes
        /// one.
        /// </summary>
        public bool setText(Data.Left.ProduceItemData produceItemData, bool addBol = true)
        {
            bool claimed = false;

            if (oldProduceItemData == null) { claimed = true; }
            else
            {
                if (produceItemData.productID == oldProduceItemData.productID) { claimed = true; }
            }

            if (claimed)
            {
                string messageStr = produceNum.text;

                if (addBol)
                {
                    produceName.text = produceItemData.productName;
                    producePrice.text = produceItemData.price.ToString();


                    // An empty count label means this is the row's first unit, so the count starts
                    // at "1".
                    if (string.IsNullOrEmpty(messageStr)) { messageStr = "1"; }
                    else
                    {
                        // Adds one to the stored count, e.g. "2" becomes "3".
                        messageStr = (int.Parse(messageStr) + 1).ToString();
                    }

                    produceNum.text = messageStr;

                    oldProduceItemData = produceItemData;
                    // Renames the GameObject to the productID, so the row can be recognised by
                    // product.
                    name = produceItemData.productID;
                }
                else
                {
                    // Text that Convert.ToInt32 rejects, such as an empty label, counts as zero,
                    // so the row is cleared rather than made negative.
                    if (isNumberic(messageStr))
                    {
                        messageStr = (int.Parse(messageStr) - 1).ToString();
                    }
                    else { messageStr = "0"; }

                    // For example, "1" minus one gives "0". The labels and the stored product are
                    // then wiped, and CountManager sees the empty count and destroys the row.
                    if (messageStr == "0")
                    {
                        produceName.text = string.Empty;
                        producePrice.text = string.Empty;
                        produceNum.text = string.Empty;

                        oldProduceItemData = null;
                    }
                    else
                    {
                        produceNum.text = messageStr;
                    }
                }
            }

            return claimed;
        }

        /// <summary>
        /// True exactly when Convert.ToInt32 parses the text without throwing.
        /// </summary>
        protected bool isNumberic(string message)
        {
            int result = -1;

            try
            {
                result = Convert.ToInt32(message);

                return true;
            }
            catch
            {
                return false;
            }

        }

        public void ResetItem()
        {
            if (produceName != null) { produceName.text = string.Empty; }
            if (producePrice != null) producePrice.text = string.Empty;
            if (produceNum != null) produceNum.text = string.Empty;

            if (oldProduceItemData != null) oldProduceItemData = null;
        }
    }
}
