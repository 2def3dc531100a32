// Stand-in for the device's local notifications plug-in: keeps the scheduled list, shows nothing.
using System;
using System.Collections.Generic;

public static class Notifications
{
    public class Scheduled
    {
        public string title;
        public string text;
        public DateTime at;
    }

    public static readonly List<Scheduled> scheduled = new List<Scheduled>();

    public static void ScheduleLocalNotification(string title, string text, int delaySeconds)
    {
        scheduled.Add(new Scheduled { title = title, text = text, at = DateTime.Now.AddSeconds(delaySeconds) });
    }

    public static void RemoveAllLocalNotifications()
    {
        scheduled.Clear();
    }
}
