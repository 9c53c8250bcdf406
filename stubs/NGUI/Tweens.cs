// Stand-in for NGUI's tweens: UITweener runs over frames while enabled (Time.deltaTime against its
// duration, after its delay), samples its value, and at the end disables itself and runs
// onFinished; TweenPosition moves localPosition; UIPlayTween plays the tweens of its target to
// their end, then runs its own onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
    public enum EnableCondition { DoNothing, EnableThenPlay, IgnoreDisabledState }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tweener whose onFinished is running.</summary>
    public static UITweener current;
    public float duration = 1f;
    public float delay;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [System.NonSerialized] float factor, waitLeft;
    [System.NonSerialized] bool forward = true, waitSet;

    void Update()
    {
        if (!waitSet)
        {
            waitSet = true;
            waitLeft = delay;
        }
        if (waitLeft > 0f)
        {
            waitLeft -= Time.deltaTime;
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor = Mathf.Clamp01(forward ? factor + step : factor - step);
        OnUpdate(factor);
        if (forward ? factor < 1f : factor > 0f) return;
        enabled = false;
        waitSet = false;
        EventDelegate.Execute(ref current, this, onFinished);
    }

    /// <summary>Sets the tweened value for a factor from 0 (from) to 1 (to).</summary>
    protected abstract void OnUpdate(float f);

    /// <summary>Plays from where the tween stands toward to (forward) or from (reverse).</summary>
    public void Play(bool playForward)
    {
        forward = playForward;
        waitSet = false;
        enabled = true;
    }
    public void PlayReverse() { Play(false); }

    /// <summary>Puts the tween back at the start of its direction.</summary>
    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        OnUpdate(factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;
    /// <summary>The object whose tweens play; this object when none.</summary>
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    public bool resetOnPlay;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    readonly List<UITweener> playing = new List<UITweener>();
    [System.NonSerialized] bool playedForward;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }
        playing.Clear();
        playedForward = forward;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener t in tweens)
        {
            if (t.tweenGroup != tweenGroup || !t.gameObject.activeInHierarchy) continue;
            t.Play(forward);
            if (resetOnPlay) t.ResetToBeginning();
            playing.Add(t);
        }
    }

    void Update()
    {
        if (playing.Count == 0) return;
        foreach (UITweener t in playing)
            if (t != null && t.enabled) return;
        playing.Clear();
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if ((int)disableWhenFinished == (playedForward ? 1 : -1)) go.SetActive(false);
        EventDelegate.Execute(ref current, this, onFinished);
    }
}
