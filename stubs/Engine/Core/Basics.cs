// Stand-in for Unity's engine: Time, Application, Debug, PlayerPrefs, RuntimePlatform, SerializeField.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>Simulated time: 60 frames a second, advanced only by Engine.Step.</summary>
	public static class Time {
		internal static double Now => Engine.frame / 60.0;
		internal const double Eps = 1e-5;
		/// <summary>
		/// Fixed at 1/60 s in this stub; Unity reports the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float fixedDeltaTime => 1f / 60f;
		public static float time => (float)Now;
		public static float realtimeSinceStartup => (float)Now;
		public static int frameCount => Engine.frame;
	}

	public static class Application {
		static string dataFolder;
		public static string persistentDataPath {
			get {
				var p = dataFolder ?? Path.Combine (Directory.GetCurrentDirectory (), "save");
				Directory.CreateDirectory (p);
				return p;
			}
			set => dataFolder = value;
		}
		public static string dataPath => AppContext.BaseDirectory.TrimEnd ('/', '\\');
		/// <summary>
		/// Always Android here, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only recorded here; Unity opens the URL.
		/// </summary>
		public static void OpenURL (string url) => Engine.Record ("url", url);
	}

	public static class Debug {
		public static void Log (object message) => Print ("", message);
		public static void LogWarning (object message) => Print ("Warning: ", message);
		public static void LogError (object message) => Print ("Error: ", message);
		static void Print (string kind, object message) {
			if (Engine.PrintLogs) Console.Error.WriteLine (kind + message);
		}
	}

	/// <summary>Kept in &lt;persistentDataPath&gt;/playerprefs.json, re-read when the folder changes.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> data;
		static string file;

		static Dictionary<string, object> Data {
			get {
				var f = Path.Combine (Application.persistentDataPath, "playerprefs.json");
				if (data == null || f != file) {
					file = f;
					data = (File.Exists (f) ? JsonConvert.DeserializeObject<Dictionary<string, object>> (File.ReadAllText (f), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null) ?? new Dictionary<string, object> ();
				}
				return data;
			}
		}
		internal static void Drop () { data = null; }

		/// <summary>
		/// Each set writes the file at once in this stub; Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Put (string key, object value) { Data[key] = value; Save (); }
		public static void Save () { if (data != null) File.WriteAllText (file, JsonConvert.SerializeObject (data)); }

		public static string GetString (string key, string defaultValue = "") => Data.TryGetValue (key, out var v) && v is string s ? s : defaultValue;
		public static int GetInt (string key, int defaultValue = 0) => Data.TryGetValue (key, out var v) && v is long l ? (int)l : defaultValue;
		public static float GetFloat (string key, float defaultValue = 0f) => Data.TryGetValue (key, out var v) && v is double d ? (float)d : defaultValue;
		public static void SetString (string key, string value) => Put (key, value);
		public static void SetInt (string key, int value) => Put (key, (long)value);
		public static void SetFloat (string key, float value) => Put (key, (double)value);
		public static bool HasKey (string key) => Data.ContainsKey (key);
		public static void DeleteKey (string key) { if (Data.Remove (key)) Save (); }
		public static void DeleteAll () { Data.Clear (); Save (); }
	}
}
