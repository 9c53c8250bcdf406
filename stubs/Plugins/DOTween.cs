// Stand-in for the DOTween tweening library (DG.Tweening): the tweens the scripts start run over
// the player's frames with DOTween's default ease (OutQuad) and can be killed or completed by target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal bool finished;

        internal void Advance(float dt)
        {
            elapsed = Mathf.Min(elapsed + dt, duration);
            float t = duration <= 0f ? 1f : elapsed / duration;
            apply(t * (2f - t));
            if (elapsed >= duration) finished = true;
        }
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        internal static Tweener Start(object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            running.Add(tween);
            if (TweenDriver.instance == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                TweenDriver.instance = go.AddComponent<TweenDriver>();
            }
            return tween;
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            // The start value is read here, when the tween is made; DOTween itself reads the
            // getter when the tween starts playing on its first update, so a value set in between
            // is overwritten here.
            Vector3 from = getter();
            return Start(null, duration, t => setter(Vector3.LerpUnclamped(from, endValue, t)));
        }

        internal static int Stop(object target, bool complete)
        {
            List<Tween> ofTarget = running.Where(t => t.target == target).ToList();
            foreach (Tween t in ofTarget)
            {
                if (complete) t.Advance(t.duration);
                running.Remove(t);
            }
            return ofTarget.Count;
        }
    }

    /// <summary>Runs the tweens each frame.</summary>
    public class TweenDriver : MonoBehaviour
    {
        internal static TweenDriver instance;
        void Update()
        {
            foreach (Tween t in DOTween.running.ToList())
            {
                t.Advance(Time.deltaTime);
                if (t.finished) DOTween.running.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Quaternion from = target.rotation;
            Quaternion to = Quaternion.LookRotation(towards - target.position);
            return DOTween.Start(target, duration, t => target.rotation = Quaternion.Slerp(from, to, t));
        }
        public static int DOKill(this Component target) { return DOTween.Stop(target, false); }
        public static int DOComplete(this Component target) { return DOTween.Stop(target, true); }
    }
}
