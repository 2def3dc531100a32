/*
 * Counts down in real time, unaffected by time scale, and shows the remaining whole seconds on a
 * label. SetTimer arms the timer. Update then refreshes the label every frame. Once the end time
 * passes, Update stops the timer, can hide the object, and calls the end callback and then the
 * sync callback, each one time.
 */
using System;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    public UILabel label;
    private Action syncAction;
    private Action onEnd;
    private float endTime;
    private bool hideOnEnd;
    private bool running;

    public void SetTimer(float seconds, int minSeconds, bool hideOnEnd, Action onEnd)
    {
        // The duration is at least minSeconds. For example, seconds 2.5 with minSeconds 5 ends 5
        // seconds from now.
        endTime = Time.realtimeSinceStartup + Mathf.Max(seconds, minSeconds);
        this.hideOnEnd = hideOnEnd;
        this.onEnd = onEnd;
        running = true;
        UpdateLabel();
    }

    public void SetSyncAction(Action action)
    {
        syncAction = action;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }
        UpdateLabel();
        if (Time.realtimeSinceStartup < endTime)
        {
            return;
        }
        running = false;
        if (hideOnEnd)
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
        if (onEnd != null)
        {
            onEnd();
        }
        if (syncAction != null)
        {
            syncAction();
        }
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            // Rounds up, so 4.2 seconds left shows 00:00:05. A passed end time is clamped to zero.
            label.text = TimeSpan.FromSeconds(Math.Ceiling(Mathf.Max(0f, endTime - Time.realtimeSinceStartup))).ToString();
        }
    }
}
