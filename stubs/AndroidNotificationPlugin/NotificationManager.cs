// Stand-in for the Android notification plugin: Notification and NotificationManager keep the schedule of the
// device's notifications and log each change. The game uses these types both with `using
// AndroidNotificationPlugin;` (BattleManagerScript) and without it (GlobalDataScript, ResourcesProducerScript),
// so they live in the global namespace and the plugin's namespace only holds a marker that lets the using compile.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidNotificationPlugin
{
    internal static class Marker { }
}

public class Notification
{
    public string Title { get; }
    public string Text { get; }

    public Notification(string title, string text)
    {
        Title = title;
        Text = text;
    }
}

public static class NotificationManager
{
    // Stand-in API: the notifications scheduled and not cancelled.
    public static readonly List<(int Id, Notification Notification, DateTime Time)> Scheduled = new List<(int, Notification, DateTime)>();

    public static void ShowNotification(int id, Notification notification, DateTime time) => ShowNotification(id, notification, time, 0);

    public static void ShowNotification(int id, Notification notification, DateTime time, int flags)
    {
        Scheduled.Add((id, notification, time));
        Debug.Log("Notification scheduled #" + id + " at " + time.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.Title + " - " + notification.Text);
    }

    public static void Cancel(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Debug.Log("Notification cancelled #" + id);
    }

    public static void CancelAll()
    {
        Scheduled.Clear();
        Debug.Log("Notifications cancelled (all)");
    }
}
