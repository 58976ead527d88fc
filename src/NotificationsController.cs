/*
 * Builds a pool of localized reminder texts and schedules one local notification for each of a
 * fixed set of day offsets from now. ScheduleNotifications first clears pending notifications,
 * then asks GetCrazyNotificationTexts for the pool and passes one Notification per offset to
 * Schedule, which hands it to AndroidNotificationManager when running on Android. If building the
 * pool throws or yields nothing, the error is logged and no notification is scheduled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using SA.Common.Pattern;

public static class NotificationsController
{
    /// <summary>
    /// Holds the body text and the delay in seconds for a single scheduled notification.
    /// </summary>
    private class Notification
    {
        public readonly string message;
        public readonly int timeInSeconds;

        public Notification(string iMessage, int iTimeInSeconds)
        {
            message = iMessage;
            timeInSeconds = iTimeInSeconds;
        }
    }

    private const string NotificationHeader = "Don't Play That Game";
    /// <summary>
    /// One notification is scheduled per entry, so five in all, at 1, 3, 7, 14 and 60 days.
    /// </summary>
    private static readonly int[] NotificationDays = new int[] { 1, 3, 7, 14, 60 };

    public static void ScheduleNotifications()
    {
        // Clearing first makes a repeated call replace the earlier schedule instead of adding more
        // notifications alongside it.
        CancelAllNotifications();

        List<string> notificationTexts = null;

        // int.Parse on the localized counts throws when they are not numeric, so a failure here is
        // logged and nothing is scheduled.
        try {
            notificationTexts = GetCrazyNotificationTexts();
        }
        catch (Exception e) {
            Debug.LogError(e);
            return;
        }

        if (notificationTexts == null || notificationTexts.Count == 0) {
            Debug.LogError("NotificationsController: Unable to get Robin's notification text.");
            return;
        }

        for (int i = 0; i < NotificationDays.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
            // picked, and the same text may appear on several days.
            string random_text = notificationTexts[UnityEngine.Random.Range(0, notificationTexts.Count)];
            
            // For example, 7 days gives 604800 seconds.
            int timeInSeconds = (int)TimeSpan.FromDays(NotificationDays[i]).TotalSeconds;

            Notification oNotification = new Notification(random_text, timeInSeconds);
            Schedule(oNotification);
        }
    }

    private static void CancelAllNotifications()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidNotificationManager.Instance.CancelAllLocalNotifications();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)//IOS
        {
        }    
    }
    
    private static void Schedule(Notification iNotification)
    {
        // Errors are caught per notification, so one failed call does not stop the caller's loop
        // from scheduling the rest.
        try {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidNotificationManager.Instance.ScheduleLocalNotification(NotificationHeader, iNotification.message, iNotification.timeInSeconds);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)//IOS
            {
            }
        }
        catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private static List<string> GetCrazyNotificationTexts() {
        List<string> notifications_strs = new List<string>();

        int short_count = int.Parse(LocalizationController.Instance.GetStr("SHORT_NOTIFY_COUNT"));
        int long_count = int.Parse(LocalizationController.Instance.GetStr("LONG_NOTIFY_COUNT"));

        string random_short_notification = string.Empty;
        string random_long_notification = string.Empty;

        int random_notification = UnityEngine.Random.Range(1, short_count);

        for (int i = 1; i <= short_count; i++) {
            string str_short = LocalizationController.Instance.GetStr("SHORT_STR_" + i);

            // When GetStr returns the key itself, the text is treated as missing and the key with
            // "{*}" appended is looked up instead.
            if (str_short == "SHORT_STR_" + i) {
                str_short = LocalizationController.Instance.GetStr("SHORT_STR_" + i + "{*}");
            }

            // Each "{0}" is replaced by the player's current favorite.
            str_short = str_short.Replace("{0}", PlayerInfo.Instance.currentFaforite.ToString());

            notifications_strs.Add(str_short);

            if (i == random_notification) {
                random_short_notification = str_short;
            }
        }

        random_notification = UnityEngine.Random.Range(1, long_count);

        for (int i = 1; i <= long_count; i++) {
            string str_long = LocalizationController.Instance.GetStr("LONG_STR_" + i);

            if (str_long == "LONG_STR_" + i) {
                str_long = LocalizationController.Instance.GetStr("LONG_STR_" + i + "{*}");
            }

            str_long = str_long.Replace("{0}", PlayerInfo.Instance.currentFaforite.ToString());

            notifications_strs.Add(str_long);

            if (i == random_notification) {
                random_long_notification = str_long;
            }
        }

        // Short texts come first, then long ones, giving short_count + long_count entries; when
        // both counts are 0 the list is empty, which the caller treats as failure.
        return notifications_strs;
    }
}
