// Stands in for the game engine (UnityEngine 4.x API): Application, Input, Time, Debug, PlayerPrefs, SystemInfo, WWW, KeyCode, RuntimePlatform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public enum KeyCode { Escape = 27 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }

		// Builds the scene of a level; scenes are engine assets, so the host supplies them.
		public static Action<int> LoadLevelHook;

		public static void LoadLevel(int index)
		{
			foreach (GameObject g in Host.AllObjects)
				if (g.transform.parent == null && !g.keep)
					Host.Kill(g);
			loadedLevel = index;
			LoadLevelHook?.Invoke(index);
		}
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) => Host.HeldKeys.Contains(key);
		public static bool GetMouseButton(int button) => button == 0 && Host.TouchDown;
		public static Vector3 mousePosition => Host.TouchPosition;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// Kept in memory; when PLAYERPREFS_FILE names a file it is read on first use and Save writes
	// it, as JSON: key -> [type "i" | "s", value].
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FileName => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null)
					return prefs;
				prefs = new Dictionary<string, object>();
				if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
					foreach (KeyValuePair<string, string[]> kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FileName)))
						prefs[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
				return prefs;
			}
		}

		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteAll() => Prefs.Clear();

		public static void Save()
		{
			if (string.IsNullOrEmpty(FileName))
				return;
			Dictionary<string, string[]> data = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> kv in Prefs)
				data[kv.Key] = kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) } : new[] { "s", (string)kv.Value };
			File.WriteAllText(FileName, JsonSerializer.Serialize(data));
		}
	}

	public static class SystemInfo
	{
		// From this machine (DEVICE_ID overrides it, so a try can be another device).
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("DEVICE_ID");
				if (!string.IsNullOrEmpty(id))
					return id;
				string seed = Environment.MachineName;
				if (File.Exists("/etc/machine-id"))
					seed += File.ReadAllText("/etc/machine-id").Trim();
				return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
			}
		}
	}

	// No network is reached: the request is done on the next frame, with a blank texture.
	public class WWW
	{
		readonly int doneFrame = Time.frameCount + 1;
		Texture2D blank;

		public WWW(string url) { }

		public bool isDone => Time.frameCount >= doneFrame;
		public Texture2D texture => blank ?? (blank = new Texture2D());
	}
}
