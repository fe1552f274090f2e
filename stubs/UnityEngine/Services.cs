// Stands in for UnityEngine's static services (PlayerPrefs, Application, Debug, Screen, GUILayout, Analytics), its attributes and KeyCode.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		// (Re)reads the file whenever persistentDataPath has changed since the last read.
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, string>();
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return values;
			}
		}

		static string Get(string key) => Values.TryGetValue(key, out string v) ? v : null;
		/// <summary>
		/// Every set writes the whole file straight away, whereas Unity keeps changes in memory
		/// until Save or quitting.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }

		public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
		public static void SetString(string key, string value) => Set(key, value);

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(kv.Key + "=" + kv.Value);
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Application
	{
		static string dataPath;

		public static string persistentDataPath
		{
			get { return dataPath ??= Path.Combine(Directory.GetCurrentDirectory(), "save"); }
			set { dataPath = value; }
		}

		public static void OpenURL(string url)
		{
			// This only logs the address, whereas Unity hands it to the system to open.
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	// IMGUI: the host presses buttons and types into fields by their label.
	public static class GUILayout
	{
		static readonly HashSet<string> pressed = new HashSet<string>();
		static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		static string lastLabel;

		static string Key(string label) => (label ?? "").Trim().TrimEnd(':').Trim();

		public static void Press(string label) => pressed.Add(Key(label));
		// Takes back a press that no button took: true when it was still waiting.
		public static bool Release(string label) => pressed.Remove(Key(label));
		public static void Type(string label, string text) => typed[Key(label)] = text;

		public static void Space(float pixels) { }
		public static void Label(string text) => lastLabel = Key(text);
		public static bool Button(string text) => pressed.Remove(Key(text));

		public static string TextField(string text)
		{
			string key = lastLabel;
			lastLabel = null;
			if (key != null && typed.Remove(key, out string value)) return value;
			return typed.Remove(Key(text), out value) ? value : text;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static List<(string name, IDictionary<string, object> data)> Events = new List<(string name, IDictionary<string, object> data)>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Nothing is sent anywhere: each event is kept in Events and logged, and the result is
			// always Ok.
			Events.Add((customEventName, eventData));
			var parts = new List<string>();
			if (eventData != null) foreach (var kv in eventData) parts.Add(kv.Key + "=" + kv.Value);
			Debug.Log("Analytics " + customEventName + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Assertions.Must
{
	// Only the namespace is used by the game.
	internal static class MustPlaceholder { }
}
