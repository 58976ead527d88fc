// Stand-in for the engine's services: Time, Input, Screen, Application, SystemInfo, PlayerPrefs, Debug, LayerMask and small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum DeviceType { Unknown, Handheld }
	public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { English, French, German, Italian, Portuguese, Russian, Spanish, Ukrainian, Chinese, Japanese, Korean, Unknown }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TextAnchor { UpperLeft, MiddleLeft }

	public static class Time
	{
		internal static double now, real;
		public static float deltaTime { get; internal set; }
		public static float time => (float)now;
		public static float realtimeSinceStartup => (float)real;
		public static int frameCount { get; internal set; }
		internal static void Reset() { now = real = 0; deltaTime = 0; frameCount = 0; }
	}

	public static class Input
	{
		static bool held, pendDown, pendUp, down, up;
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
		// Host: moves the pointer and presses or releases button 0; edges show in the next frame.
		public static void SetMouse(Vector3 position, bool pressed)
		{
			mousePosition = position;
			if (pressed && !held)
				pendDown = true;
			if (!pressed && held)
				pendUp = true;
			held = pressed;
		}
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 never report a press, unlike the engine,
		/// which tracks them.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		internal static void BeginFrame() { down = pendDown; up = pendUp; pendDown = pendUp = false; }
		internal static void EndFrame() { down = up = false; }
		internal static void Reset()
		{
			held = pendDown = pendUp = down = up = false;
			mousePosition = acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.Portrait;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The host may set the size, which stays at 720 by 1280 until then, while in the engine it
		/// is read-only and reports the real display.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		internal static void Reset() { width = 720; height = 1280; orientation = ScreenOrientation.Portrait; }
	}

	public static class Application
	{
		/// <summary>
		/// Always Android and never the editor here, whatever machine runs it.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// Taken from GAME_DATA_PATH or a folder beside the program, and created on each read,
		/// unlike the engine's per-platform location.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel => "StandIn Device";
		public static DeviceType deviceType => DeviceType.Handheld;
	}

	public static class Debug
	{
		public static event Action<string> Logged;
		public static bool isDebugBuild { get; set; } = true;
		internal static void Write(string line)
		{
			Console.Out.WriteLine(line);
			Logged?.Invoke(line);
		}
		public static void Log(object message) => Write("[Log] " + message);
		public static void LogWarning(object message) => Write("[Warning] " + message);
		public static void LogError(object message) => Write("[Error] " + message);
		public static void LogException(Exception e) => Write("[Error] " + e);
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "Black", "White" };
		static readonly int[] layers = { 0, 8, 9 };
		/// <summary>
		/// Only these three layers are known. Any other name, even the engine's built-in UI layer,
		/// gives -1, and any other number gives an empty name.
		/// </summary>
		public static int NameToLayer(string name) { int i = Array.IndexOf(names, name); return i < 0 ? -1 : layers[i]; }
		public static string LayerToName(int layer) { int i = Array.IndexOf(layers, layer); return i < 0 ? "" : names[i]; }
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					m |= 1 << l;
			}
			return m;
		}
	}

	// Kept in memory, written to playerprefs.txt (key, type, value per line) in persistentDataPath on Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static bool dirty;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null)
					return data;
				data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3)
							continue;
						string k = Unescape(p[0]), v = Unescape(p[2]);
						data[k] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				}
				return data;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		static void Set(string key, object v) { Data[key] = v; dirty = true; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(Escape(kv.Key)).Append('\t').Append(t).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
			dirty = false;
		}

		// The engine also writes the prefs when the app pauses or quits.
		internal static void SaveIfDirty() { if (dirty) Save(); }
		internal static void Reset() { data = null; dirty = false; }
	}
}
