// Stand-in for the game engine (UnityEngine.SceneManagement): scene loads. The engine's scene files are not
// here: loading a scene destroys what DontDestroyOnLoad did not keep and runs the setup that the start
// registered under that name (EngineHost.RegisterScene). Loads asked for during a frame happen at its end.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		public string name => sceneName ?? "";
		public override string ToString() => name;
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => new Scene { sceneName = Engine.activeScene };
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null, false);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Engine.LoadScene(sceneName, op, mode == LoadSceneMode.Additive);
			return op;
		}

		internal static void RaiseLoaded(string name, bool additive)
		{
			if (sceneLoaded == null) return;
			foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
			{
				try { h(new Scene { sceneName = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
