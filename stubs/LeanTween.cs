// Stand-in for LeanTween, which no registry serves: linear tweens of a local position or a value,
// and delayed calls, run once a frame by the engine stand-in's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject m_Target;
    internal float m_Time;
    internal float m_Elapsed;
    internal Action<float> m_Apply;
    internal Action m_OnComplete;
    internal bool m_Unscaled;

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    /// <summary>
    /// Runs on real time, so it goes on while the game is paused.
    /// </summary>
    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        m_Unscaled = useEstimatedTime;
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.localPosition;
        return Add(gameObject, time, ratio => gameObject.transform.localPosition = from + (to - from) * ratio);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, ratio => callOnUpdate(from + (to - from) * ratio));
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, null).setOnComplete(callback);
    }

    private static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var tween = new LTDescr { m_Target = target, m_Time = time, m_Apply = apply };
        s_Tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// Steps every tween once; a tween whose object is destroyed stops.
    /// </summary>
    internal static void Update()
    {
        foreach (var tween in s_Tweens.ToArray())
        {
            if (!tween.m_Target)
            {
                s_Tweens.Remove(tween);
                continue;
            }
            tween.m_Elapsed += tween.m_Unscaled ? PlayerLoop.FrameTime : Time.deltaTime;
            var ratio = tween.m_Time > 0f ? Math.Min(tween.m_Elapsed / tween.m_Time, 1f) : 1f;
            if (tween.m_Apply != null)
            {
                tween.m_Apply(ratio);
            }
            if (ratio >= 1f)
            {
                s_Tweens.Remove(tween);
                if (tween.m_OnComplete != null)
                {
                    tween.m_OnComplete();
                }
            }
        }
    }
}
