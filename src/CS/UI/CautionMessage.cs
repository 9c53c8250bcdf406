/*
 * Drives two on-screen notices. Play shows a short message by playing the Remind tween. Begin,
 * Lasting and End show, update and later hide a persistent message on the LastingRemind
 * background. End hides after a delay of 1 second by default, and Begin cancels any hide still
 * waiting.
 */
using UnityEngine;
using System.Collections;

namespace CS.UI
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public class CautionMessage : MonoBehaviour
    {
        UILabel mLabel;
        UIPlayTween tween;

        UILabel mlabelLasting;
        GameObject Background;

        void Awake()
        {
            mLabel = TransformHelper.FindChild(transform, "RemindLabel").GetComponent<UILabel>();
            tween = TransformHelper.FindChild(transform, "Remind").GetComponent<UIPlayTween>();

            mlabelLasting = TransformHelper.FindChild(transform, "LastingLabel").GetComponent<UILabel>();
            Background = TransformHelper.FindChild(transform, "LastingRemind").gameObject;
            // The persistent notice starts hidden until Begin is called.
            Background.SetActive(false);
        }

        public void Play(string message)
        {
            mLabel.text = message;
            tween.Play(true);
        }

        public void Begin()
        {
            // A hide still pending from an earlier End would hide this new message.
            StopAllCoroutines();
            Background.SetActive(true);
        }

        public void Lasting(string messager)
        {
            mlabelLasting.text = messager;
        }

        public void End(float time = 1)
        {
            StartCoroutine(Vanish(time));
        } 

        IEnumerator Vanish(float time)
        {
            yield return new WaitForSeconds(time);
            Background.SetActive(false);
        }
    }
}
