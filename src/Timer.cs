/*
 * Polls a deadline set at construction in scaled game time, so pausing delays it.
 */
using UnityEngine;

public class Timer
{
    float endTime;

    public Timer(float seconds = 0)
    {
        endTime = Time.time + seconds;
    }

    public bool IsEnded()
    {
        return Time.time >= endTime;
    }
}
