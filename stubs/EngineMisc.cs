// Stand-in for the engine's analytics (events logged), its Android Java bridge (every call logged)
// and WWW (local files read at once).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
		{
			// The event is only written to the log and the result is always Ok, while Unity queues
			// it for its analytics service and can return error results.
			return Log(customEventName, eventData);
		}

		// One line: "[Analytics] NAME arg ... key=value ...", null arguments left out.
		internal static AnalyticsResult Log(string name, IDictionary<string, object> data, params object[] args)
		{
			var parts = new List<string> { "[Analytics] " + name };
			parts.AddRange(args.Where(a => a != null).Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)));
			if (data != null)
				parts.AddRange(data.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			Debug.Log(string.Join(" ", parts));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Analytics.Experimental
{
	public static class AnalyticsEvent
	{
		public static AnalyticsResult LevelStart(int levelIndex, string levelName, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("LevelStart", eventData, levelIndex, levelName);
		}

		public static AnalyticsResult LevelComplete(int levelIndex, string levelName, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("LevelComplete", eventData, levelIndex, levelName);
		}

		public static AnalyticsResult LevelFail(int levelIndex, string levelName, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("LevelFail", eventData, levelIndex, levelName);
		}

		public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("AdStart", eventData, "rewarded=" + rewarded, network, placementId);
		}

		public static AnalyticsResult GameOver(string name = null, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("GameOver", eventData, name);
		}

		public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
		{
			return Analytics.Log("IAPTransaction", eventData, transactionContext, price, itemId, itemType, level, transactionId);
		}
	}
}

namespace UnityEngine
{
	// A Java object seen from the game: it keeps how it was made and the calls made on it, so an
	// intent handed to startActivity prints with its action, data and extras.
	public class AndroidJavaObject
	{
		readonly string desc;
		readonly List<string> calls = new List<string>();

		internal AndroidJavaObject(string desc, bool quiet)
		{
			this.desc = desc;
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			desc = className.Substring(className.LastIndexOf('.') + 1);
			// Construction is only logged and no Java object exists, unlike Unity, which creates
			// one through JNI.
			Debug.Log("[Java] new " + className + (args.Length > 0 ? "(" + Args(args) + ")" : ""));
		}

		public override string ToString()
		{
			return calls.Count == 0 ? desc : desc + "{" + string.Join(", ", calls) + "}";
		}

		static string Args(object[] args)
		{
			return string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture) ?? "null"));
		}

		T Invoke<T>(string method, object[] args)
		{
			string call = method + "(" + Args(args) + ")";
			Debug.Log("[Java] " + desc + "." + call);
			calls.Add(call);
			// The Java method's result is never read: this gives default(T), or a new logged-only
			// object when T is AndroidJavaObject.
			return Result<T>(desc + "." + call);
		}

		static T Result<T>(string what)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke<object>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Invoke<T>(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke<object>(methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Invoke<T>(methodName, args);
		}

		// String constants read as their Android values (ACTION_VIEW: "android.intent.action.VIEW").
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) != typeof(string))
				return Result<T>(desc + "." + fieldName);
			string v = fieldName;
			foreach (var (pre, ns) in new[] { ("ACTION_", "action"), ("EXTRA_", "extra"), ("CATEGORY_", "category") })
				if (fieldName.StartsWith(pre))
					v = "android.intent." + ns + "." + fieldName.Substring(pre.Length);
			return (T)(object)v;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className.Substring(className.LastIndexOf('.') + 1), true)
		{
		}
	}

	// Reads a local file (a path or a file:// URL) at once.
	public class WWW
	{
		public readonly string url;
		public readonly byte[] bytes = new byte[0];
		public readonly string error;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				bytes = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>
		/// The file was read in the constructor, so this is true at once, while Unity's WWW reports
		/// done only when its download has finished.
		/// </summary>
		public bool isDone => true;

		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

		public void Dispose() { }
	}
}
