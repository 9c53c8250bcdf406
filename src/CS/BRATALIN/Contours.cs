/*
 * Shows or hides the selection outline of a scene object through its child named
 * SceneInfo.boxName. Instance hands out one lazily created Contours. Yes adds a SpectrumController
 * with speed 0 and a HighlightableObject to that child on first use, and after that only
 * re-enables the highlight. Both methods also switch the child's MeshRenderer, so the box is
 * visible only while selected. No reads the HighlightableObject that Yes adds, so Yes must have
 * run on an object before No is called on it.
 */
using UnityEngine;
using System.Xml.Serialization;


namespace CS.BRATALIN {
    /// <summary>
    /// 模型描边
    /// </summary>
    public class Contours {
        private static Contours contour;
        /// <summary>
        /// 实例
        /// </summary>
        public static Contours Instance {
            get {
                if (contour==null)
                {
                    contour = new Contours();
                }
                return contour;
            }
        }
        /// <summary>
        /// 设置选中状态 -描边
        /// </summary>
        /// <param name="target"></param>
        public void Yes(GameObject target) {
            if (target==null)
            {
                return;
            }
            Transform model = target.transform.FindChild(SceneInfo.boxName);//SceneInfo.boxName=模型立方体绘制框
            if (model!=null)
            {
                // SpectrumController marks that both components were already added, so they are
                // attached only once per child.
                if (model.GetComponent<SpectrumController>()==null)
                {
                    model.gameObject.AddComponent<SpectrumController>().speed = 0;
                    model.gameObject.AddComponent<HighlightableObject>();
                }
                else
                {
                    model.GetComponent<HighlightableObject>().enabled = true;
                }
                model.GetComponent<MeshRenderer>().enabled = true;
            }
        }
        /// <summary>
        /// 设置没有选中状态 -非描边
        /// </summary>
        /// <param name="target"></param>
        public void No(GameObject target) {
            if (target == null)
            {
                return;
            }
            // A target without the box child is left unchanged, as in Yes.
            Transform model = target.transform.FindChild(SceneInfo.boxName);
            if (model!=null)
            {
                model.GetComponent<HighlightableObject>().enabled = false;
                model.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }
}
