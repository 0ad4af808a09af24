// Stand-in for the game engine (UnityEngine): time (a fixed step a frame, no sleeping), the log (Log to the
// standard output, warnings, errors and exceptions to the error output), application
// paths and quit, the screen size and the inspector attributes the game's scripts carry.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float t, unscaled, fixedT;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => EngineHost.FrameStep * timeScale;
		public static float time => t;
		public static float fixedTime => fixedT;
		public static float realtimeSinceStartup => unscaled;
		public static int frameCount => Engine.frameCount;
		internal static void Advance() { t += deltaTime; unscaled += EngineHost.FrameStep; fixedT = t; }
		internal static void ResetClock() { t = unscaled = fixedT = 0f; timeScale = 1f; }
	}

	public enum LogType { }

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public static class Application
	{
		static string Exe => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(Exe, "StreamingAssets");
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Exe, "PersistentData");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static bool isFocused => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Ends the frame loop: the start stops when EngineHost.QuitRequested is set.</summary>
		public static void Quit() => Engine.RequestQuit();
		/// <summary>No browser here: the address is written to the console.</summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
