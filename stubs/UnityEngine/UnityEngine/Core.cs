// Stand-in for the game engine (UnityEngine): time (a fixed step a frame, no sleeping), the log (Log to the
// standard output, warnings, errors and exceptions to the error output), application
// paths and quit, the screen size and the inspector attributes the game's scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float t, unscaled, fixedT;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => EngineHost.FrameStep * timeScale;
		public static float unscaledDeltaTime => EngineHost.FrameStep;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time => t;
		public static float unscaledTime => unscaled;
		public static float fixedTime => fixedT;
		public static float realtimeSinceStartup => unscaled;
		public static float timeSinceLevelLoad => t;
		public static int frameCount => Engine.frameCount;
		internal static void Advance() { t += deltaTime; unscaled += EngineHost.FrameStep; fixedT = t; }
		internal static void ResetClock() { t = unscaled = fixedT = 0f; timeScale = 1f; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void Log(object message, Object context) => Console.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
		public static bool isDebugBuild => true;
	}

	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, OSXEditor, LinuxEditor }
	public enum SystemLanguage { English, French, German, Spanish, Italian, Russian, Japanese, Korean, Chinese, ChineseSimplified, ChineseTraditional, Portuguese, Polish, Unknown }

	public static class Application
	{
		static string Exe => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(Exe, "StreamingAssets");
		public static string dataPath => Exe;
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
		public static string version => "1.0";
		public static string productName => "Game";
		public static string companyName => "";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		/// <summary>Ends the frame loop: the start stops when EngineHost.QuitRequested is set.</summary>
		public static void Quit() => Engine.RequestQuit();
		public static void Quit(int exitCode) => Quit();
		/// <summary>No browser here: the address is written to the console.</summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static event Action quitting;
		public static event Action<bool> focusChanged;
	}

	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

	public struct Resolution
	{
		public int width, height;
		public int refreshRate;
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
		public static bool fullScreen { get; set; }
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
		public static float dpi => 96f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
