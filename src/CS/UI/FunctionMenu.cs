/*
 * Left-side function menu that opens and closes through the UIPlayTween on the same object and
 * hands the object to rotate to its Rotate child.
 */
using UnityEngine;
using System.Collections;

namespace CS.UI
{
    public class FunctionMenu : MonoBehaviour  // 左侧菜单的功能菜单
    {
        UIPlayTween tween;
        UIRotate rotate;
        GameObject scale;
        GameObject colour;

        void Awake()
        {
            tween = GetComponent<UIPlayTween>();
            rotate = TransformHelper.FindChild(transform, "Rotate").GetComponent<UIRotate>();
            scale = TransformHelper.FindChild(transform, "Scale").gameObject;
            colour = TransformHelper.FindChild(transform, "Colour").gameObject;
        }

        public void PlayTween()                                //播放
        {
            tween.Play(true);
        }

        public void StopTween()                                 //还原
        {
            tween.Play(false);
        }

        public void SetRotate(GameObject target)                //旋转
        {
            // Opens the menu before giving the Rotate child its target.
            PlayTween();
            rotate.SetTarget(target);
        }

        /// <summary>
        /// Being an iterator, this does nothing unless run with StartCoroutine; it then shows or
        /// hides the Scale and Colour children together after the given number of seconds.
        /// </summary>
        public IEnumerator show(bool active, float time)
        {
            yield return new WaitForSeconds(time);

            scale.SetActive(active);
            colour.SetActive(active);
        }
    }
}
