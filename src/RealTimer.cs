/*
 * Measures a fixed duration against Time.realtimeSinceStartup, which keeps running when
 * Time.timeScale is zero, and reports whether the time is up and how much of it has passed.
 */
using UnityEngine;

public class RealTimer
{
    float startTime;
    float duration;

    public RealTimer(float seconds)
    {
        startTime = Time.realtimeSinceStartup;
        duration = seconds;
    }

    public bool IsEnded()
    {
        return Time.realtimeSinceStartup >= startTime + duration;
    }

    public float GetCompletePercent()
    {
        // A zero or negative duration counts as complete; 1.5 s into a 3 s timer gives 0.5.
        return duration <= 0 ? 1f : Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration);
    }
}
