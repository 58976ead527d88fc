// Stand-in for the local-notifications plugin: keeps and logs what is scheduled; cancel clears it.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		static T sInstance;
		public static T Instance { get { return sInstance ?? (sInstance = new T()); } }
	}
}

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
	public class LocalNotification
	{
		public string title, message;
		public int seconds, id;
	}

	public readonly List<LocalNotification> Scheduled = new List<LocalNotification>();
	int mLastId;

	/// <summary>
	/// The seconds are only recorded. No timer runs, so nothing ever fires after the delay.
	/// </summary>
	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var n = new LocalNotification { title = title, message = message, seconds = seconds, id = ++mLastId };
		Scheduled.Add(n);
		Debug.Log("[Notify] scheduled #" + n.id + " in " + seconds + " s: " + title + " - " + message);
		return n.id;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("[Notify] cancelled all (" + Scheduled.Count + ")");
		Scheduled.Clear();
	}
}
