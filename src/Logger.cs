/*
 * Logging helpers. e writes an error to the Unity console. The register pair attaches or detaches
 * HandleLog on Application.logMessageReceived, and a flag keeps it attached at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Logger
{
    const int MaxLines = 100;
    static readonly Queue<string> lastLines = new Queue<string>();
    static bool registered;

    public static void e(string message)
    {
        Debug.LogError(message);
    }

    public static void RegisterCustomLogHandler()
    {
        if (!registered)
        {
            registered = true;
            Application.logMessageReceived += HandleLog;
        }
    }

    public static void UnRegisterCustomLogHandler()
    {
        if (registered)
        {
            registered = false;
            Application.logMessageReceived -= HandleLog;
        }
    }

    static void HandleLog(string condition, string stackTrace, LogType type)
    {
        // Keeps only the newest 100 messages by dropping the oldest one before each add once the
        // queue is full.
        if (lastLines.Count >= MaxLines)
        {
            lastLines.Dequeue();
        }
        lastLines.Enqueue(type + ": " + condition);
    }
}
