// Stand-in for the Unity engine's core services: Time, Debug, Application, PlayerPrefs (kept in a
// file in the data folder), SystemInfo, Screen, Input (no touches; the pointer a run presses), Camera,
// Resources (text assets read from the Resources folder beside the build, anything else a blank
// placeholder), attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Here this is the sum of the steps passed to Advance, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			frameCount++;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Emit(LogType type, object message, TextWriter writer)
		{
			var text = message == null ? "Null" : message.ToString();
			writer.WriteLine(text);
			Application.Raise(text, type);
		}
		public static void Log(object message) { Emit(LogType.Log, message, Console.Out); }
		public static void LogWarning(object message) { Emit(LogType.Warning, message, Console.Out); }
		public static void LogError(object message) { Emit(LogType.Error, message, Console.Error); }
		public static void LogException(Exception exception) { Emit(LogType.Exception, exception, Console.Error); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Listeners always receive an empty stack trace here, whereas Unity passes the stack trace
		/// of the message.
		/// </summary>
		internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-data");
		/// <summary>
		/// These are fixed values whatever the machine: never the editor, always Android, always
		/// English, and constant strings; Unity reports the real ones.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string identifier { get { return "com.alletro.hospital"; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Hospital"; } }
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static readonly List<string> OpenedUrls = new List<string>();
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[OpenURL] " + url); }
		/// <summary>
		/// Quit here only sends OnApplicationQuit and the process keeps running, whereas Unity's
		/// Quit ends the player.
		/// </summary>
		public static void Quit() { PlayerLoop.Broadcast("OnApplicationQuit"); }
	}

	public static class PlayerPrefs
	{
		// Each value is kept with its kind: "s:" or "i:" before the text.
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			values = System.IO.File.Exists(File)
				? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
				: new Dictionary<string, string>();
		}

		static string Get(string key, string kind)
		{
			string v;
			return values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetString(string key, string value) { values[key] = "s:" + value; }
		public static void SetInt(string key, int value) { values[key] = "i:" + value; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static int GetInt(string key, int defaultValue = 0)
		{
			var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v);
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(file))
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(file).Trim();
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed here, unlike Unity, which reports the real display or window.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No device here: no touches, no keys; the pointer (mouse button 0) is what a run presses through EngineHost.</summary>
	public static class Input
	{
		static bool held;
		static int downFrame = -1, upFrame = -1;
		/// <summary>
		/// No touch is ever reported here, and only mouse button 0 can read as pressed.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }
		// A press, move or release is seen from the next frame on; the pointer lies on the screen.
		internal static void Press(Vector2 screenPoint) { Move(screenPoint); held = true; downFrame = Time.frameCount + 1; }
		internal static void Move(Vector2 screenPoint)
		{
			if (screenPoint.x < 0f || screenPoint.y < 0f || screenPoint.x >= Screen.width || screenPoint.y >= Screen.height)
				throw new ArgumentOutOfRangeException(nameof(screenPoint), screenPoint, "off the screen");
			mousePosition = screenPoint;
		}
		internal static void Release() { if (held) upFrame = Time.frameCount + 1; held = false; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>
		/// An unknown name is added and gets the next index here, unlike Unity, which returns -1;
		/// the first unknown name gets 6.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var key = path + "|" + type.FullName;
			Object found;
			if (loaded.TryGetValue(key, out found) && found != null) return found;
			found = Find(path, type);
			loaded[key] = found;
			return found;
		}

		/// <summary>
		/// With no matching file Unity gives null, but here only TextAsset and abstract types do;
		/// other requests get a blank placeholder or a blank instance.
		/// </summary>
		static Object Find(string path, Type type)
		{
			var dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = null;
			if (Directory.Exists(dir))
				file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			if (type == typeof(TextAsset))
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			if (file != null && type == typeof(Object) && (file.EndsWith(".txt") || file.EndsWith(".json") || file.EndsWith(".csv")))
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			// No asset here: a blank placeholder (a prefab for GameObject and component types, else blank art).
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = GameObject.CreatePlaceholder(Path.GetFileName(path), true);
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
				return prefab;
			}
			if (type.IsAbstract) return null;
			var art = (Object)Activator.CreateInstance(type, true);
			art.name = Path.GetFileName(path);
			return art;
		}

		/// <summary>
		/// This does nothing here, whereas Unity's version unloads assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
