/*
 * Queues statistics records and posts them to the server as a single Batch request. Add does
 * nothing when statistics are disabled in setup. Otherwise it appends a record and, when sendNow
 * is true, sends a copy of the whole queue and clears it, so records added with sendNow false wait
 * for the next immediate send. Init, Error and SendEventHit are thin wrappers around Add.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StatisticCollector
{
    static readonly List<AbstractRequest> queue = new List<AbstractRequest>();

    public static void Init()
    {
        Add("Session", new { device = GlobalSetup.deviceID, version = The.config.Version, platform = Application.platform.ToString() }, true);
    }

    public static void Error(LogType logType, string message, string details, bool sendNow)
    {
        Add("Error", new { type = logType.ToString(), message, details }, sendNow);
    }

    public static void SendEventHit(string category, string action, string label, int value)
    {
        Add("Event", new { category, action, label, value }, true);
    }

    internal static void Add(string kind, object data, bool sendNow)
    {
        if (!The.setup.statisticEnabled)
        {
            return;
        }
        queue.Add(new StatisticRequest { kind = kind, data = data });
        if (sendNow)
        {
            // A copy is sent because the queue is cleared right after. Both callbacks are null, so
            // a failed send is not reported and its records are not queued again.
            Server.SendPostRequestArray(new StatisticRequest { kind = "Batch" }, new List<AbstractRequest>(queue), null, null);
            queue.Clear();
        }
    }
}
