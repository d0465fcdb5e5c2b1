// Stand-in for the Unity engine's value types and services (UnityEngine): vectors, time, sprites,
// resources, the application, the log, player preferences and mouse input set by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(Degrees(x), Degrees(y), Degrees(z)) }; }
		static float Degrees(float angle) { return ((angle % 360f) + 360f) % 360f; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	/// <summary>A blank placeholder: the name is all the art there is.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		/// <summary>The host names what a path holds, as Unity's Resources folder does.</summary>
		public static void Register(string path, Func<GameObject> build) { builders[path] = build; loaded.Remove(path); }

		public static T Load<T>(string path) where T : Object
		{
			if (!loaded.ContainsKey(path))
			{
				loaded[path] = Engine.BuildAsset(builders[path]);
			}
			return loaded[path] as T;
		}
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { English, Korean, Japanese }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string bundleIdentifier = "com.example.storypuzzle";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		/// <summary>Everything logged, for the host to show.</summary>
		public static readonly List<string> lines = new List<string>();
		public static void Log(object message) { lines.Add(message.ToString()); }
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	/// <summary>The host sets the mouse for one frame; Engine.Frame clears the button events.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButtonDown, mouseButtonUp;
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
	}
}
