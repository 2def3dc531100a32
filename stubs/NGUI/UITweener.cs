// Stand-in for NGUI's UITweener and TweenScale (NGUI plug-in), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI also offers a Loop style and EaseIn, EaseInOut and BounceIn methods; only these values
    /// exist here.
    /// </summary>
    public enum Style { Once, PingPong }
    public enum Method { Linear, EaseOut, BounceOut }

    public Style style;
    public Method method;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float last = -1f;
    float waited;
    float factor;
    float dir = 1f;

    protected void Restart(float time)
    {
        duration = time;
        style = Style.Once;
        method = Method.Linear;
        delay = 0f;
        onFinished.Clear();
        last = -1f;
        waited = 0f;
        factor = 0f;
        dir = 1f;
        enabled = true;
    }

    // Runs on unscaled time, as NGUI's tweens do.
    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float dt = last < 0f ? 0f : now - last;
        last = now;
        waited += dt;
        if (waited < delay)
        {
            return;
        }
        factor += dir * dt / Math.Max(duration, 0.0001f);
        if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = factor > 1f ? 2f - factor : -factor;
            dir = -dir;
        }
        bool done = style == Style.Once && factor >= 1f;
        Sample(Ease(done ? 1f : factor));
        if (done)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    float Ease(float t)
    {
        if (method == Method.EaseOut)
        {
            return (float)Math.Sin(t * Math.PI / 2);
        }
        if (method == Method.BounceOut)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
        return t;
    }

    protected abstract void Sample(float t);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float t)
    {
        transform.localScale = from + (to - from) * t;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }
        tween.Restart(duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}
