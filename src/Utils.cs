/*
 * Static helpers for key combinations, list shuffling, time scale, Unix timestamps, string
 * building, screen mode and platform queries; the only state they share is the Unix epoch
 * constant.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Utils
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static bool GetKeyDown(KeyCode key, bool shift = false, bool ctrl = false, bool alt = false)
    {
        // Modifiers must match exactly: GetKeyDown(KeyCode.S, ctrl: true) is true only for Ctrl+S
        // with Shift and Alt up.
        return Input.GetKeyDown(key)
            && shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            && ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            && alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates: each position from the end swaps with a random index at or below it, since
        // Range's int maximum is exclusive.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    public static bool IsPaused()
    {
        // Scales below 0.0001 count as paused, not only exactly zero.
        return Time.timeScale < 0.0001f;
    }

    public static int GetUnixTime()
    {
        return GetUnixTime(DateTime.Now);
    }

    public static int GetUnixTime(DateTime time)
    {
        // Fractions are truncated; 1970-01-01 00:01:30.9 UTC gives 90.
        return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    public static long UnixTimeMillis()
    {
        return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
    }

    /// <summary>
    /// A negative maxLength makes Substring throw; null or short text is left as is.
    /// </summary>
    public static void LimitLength(ref string text, int maxLength)
    {
        if (text != null && text.Length > maxLength)
        {
            text = text.Substring(0, maxLength);
        }
    }

    public static void AppendSemicolon(StringBuilder sb, string text)
    {
        // Separator only between items: "a" then "b" gives "a;b", while an empty first item leaves
        // the builder empty, so "" then "b" gives "b".
        if (sb.Length > 0)
        {
            sb.Append(';');
        }
        sb.Append(text);
    }

    public static void AppendLine(StringBuilder sb, string text)
    {
        if (sb.Length > 0)
        {
            sb.Append('\n');
        }
        sb.Append(text);
    }

    /// <summary>
    /// A zero or negative count gives an empty string.
    /// </summary>
    public static string Multiply(string text, int times)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < times; i++)
        {
            sb.Append(text);
        }
        return sb.ToString();
    }

    public static void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public static bool IsWebPlayer()
    {
        return Application.platform == RuntimePlatform.WebGLPlayer;
    }

    /// <summary>
    /// Returns Standalone on every platform.
    /// </summary>
    public static BuildTargetGroupDaldeRio GetPlatform()
    {
        return BuildTargetGroupDaldeRio.Standalone;
    }

    public static string GetDeviceName()
    {
        return Environment.MachineName;
    }
}
