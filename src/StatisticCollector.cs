using System;
using UnityEngine;

public static class StatisticCollector
{
    public static void Init()
    {
        throw new NotImplementedException("online");
    }

    public static void Error(LogType logType, string message, string details, bool sendNow)
    {
        throw new NotImplementedException("online");
    }

    public static void SendEventHit(string category, string action, string label, int value)
    {
        throw new NotImplementedException("online");
    }
}
