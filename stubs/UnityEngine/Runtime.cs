// Stand-in for Unity's runtime services: Application, scene loading, input, screen, time,
// PlayerPrefs (in memory), Resources and Debug. The host sets what a device would. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer, Android, WindowsPlayer }

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>A handheld player unless the host says otherwise.</summary>
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		public static bool isEditor;
		public static int levelCount { get { return Engine.Scenes.Count; } }
		public static bool isLoadingLevel { get { return Engine.loads.Count > 0; } }

		/// <summary>At the end of the frame, drops every object not kept and builds scene index.</summary>
		public static void LoadLevel(int index) { Engine.loads.Add((index, null)); }

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.loads.Add((index, operation));
			return operation;
		}

		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>The host sets tilt, mouse, touches and keys for the coming frame.</summary>
	public static class Input
	{
		public static Vector3 acceleration;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseUp = new HashSet<int>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 320;
		public static int sleepTimeout;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Resources
	{
		/// <summary>Returns the object the host registered under path, or null.</summary>
		public static Object Load(string path) { return Engine.Resources.TryGetValue(path, out Object o) ? o : null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("" + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
	}
}
