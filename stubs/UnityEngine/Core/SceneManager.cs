// Stand-in for UnityEngine.SceneManagement: scenes are built by host-registered builders; loads complete on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal readonly int handle;

		internal Scene(int handle)
		{
			this.handle = handle;
		}

		public string name => SceneManager.names.TryGetValue(handle, out string n) ? n : null;
		public bool isLoaded => SceneManager.IsLoaded(handle);
		public bool IsValid() => handle != 0;

		public GameObject[] GetRootGameObjects()
		{
			int h = handle;
			return GameObject.live.Where(go => !go.destroyed && go.transform.parent == null && go.sceneHandle == h).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public override bool Equals(object other) => other is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		internal const int dontDestroyHandle = 1;
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		static readonly List<int> loaded = new List<int>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, int frame, bool unload)> pending = new List<(string, LoadSceneMode, AsyncOperation, int, bool)>();
		static int nextHandle, activeHandle, buildingHandle;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			ResetScenes();
		}

		internal static int TargetHandle => buildingHandle != 0 ? buildingHandle : activeHandle;
		internal static bool IsLoaded(int handle) => loaded.Contains(handle);

		internal static void ResetScenes()
		{
			builders.Clear();
			names.Clear();
			loaded.Clear();
			pending.Clear();
			sceneLoaded = null;
			names[dontDestroyHandle] = "DontDestroyOnLoad";
			loaded.Add(dontDestroyHandle);
			nextHandle = 2;
			names[nextHandle] = "";
			loaded.Add(nextHandle);
			activeHandle = nextHandle;
			buildingHandle = 0;
		}

		public static Scene GetActiveScene() => new Scene(activeHandle);

		public static bool SetActiveScene(Scene scene)
		{
			if (!IsLoaded(scene.handle) || scene.handle == dontDestroyHandle)
				return false;
			activeHandle = scene.handle;
			return true;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go.transform.parent == null && IsLoaded(scene.handle))
				go.SetScene(scene.handle);
		}

		public static Scene GetSceneByName(string name)
		{
			int handle = loaded.LastOrDefault(h => h != dontDestroyHandle && names[h] == name);
			return new Scene(handle);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			pending.Add((sceneName, mode, null, Time.frameCount, false));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, mode, op, Time.frameCount, false));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, LoadSceneMode.Additive, op, Time.frameCount, true));
			return op;
		}

		// Runs queued loads and unloads at the start of a frame; an async load held by allowSceneActivation blocks the queue.
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				if (p.frame >= Time.frameCount)
					break;
				if (p.op != null && !p.unload && !p.op.allowSceneActivation)
				{
					p.op.progressValue = 0.9f;
					break;
				}
				pending.RemoveAt(0);
				if (p.unload)
					Unload(p.name);
				else
					Load(p.name, p.mode);
				if (p.op != null)
					p.op.done = true;
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.live.ToArray())
					if (!go.destroyed && go.transform.parent == null && go.sceneHandle != dontDestroyHandle)
						EngineLoop.DestroyTree(go);
				loaded.RemoveAll(h => h != dontDestroyHandle);
			}
			int handle = ++nextHandle;
			names[handle] = sceneName;
			loaded.Add(handle);
			if (mode == LoadSceneMode.Single)
				activeHandle = handle;
			Console.WriteLine("[Scene] load " + sceneName + " (" + mode + ")");
			int previous = buildingHandle;
			buildingHandle = handle;
			EngineLoop.deferDepth++;
			try
			{
				// In this stub, a name with no builder still adds an empty loaded scene and only
				// warns. Unity logs an error and loads nothing for a scene that is not in the
				// build settings.
				if (builders.TryGetValue(sceneName, out Action build))
					build();
				else
					Debug.LogWarning("Scene '" + sceneName + "' has no builder registered; it loads empty.");
			}
			finally
			{
				EngineLoop.deferDepth--;
				buildingHandle = previous;
			}
			if (!EngineLoop.DeferMessages)
				EngineLoop.ActivateAll();
			sceneLoaded?.Invoke(new Scene(handle), mode);
		}

		static void Unload(string sceneName)
		{
			int handle = GetSceneByName(sceneName).handle;
			if (handle == 0 || loaded.Count(h => h != dontDestroyHandle) < 2)
				return;
			Console.WriteLine("[Scene] unload " + sceneName);
			foreach (GameObject go in GameObject.live.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.sceneHandle == handle)
					EngineLoop.DestroyTree(go);
			loaded.Remove(handle);
			if (activeHandle == handle)
				activeHandle = loaded.First(h => h != dontDestroyHandle);
		}
	}
}
