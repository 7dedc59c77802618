// Stand-in for the Unity player loop: the host steps frames, registers scenes and resources, and resets all state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal enum Phase { Idle, Scenes, Fixed, Start, Update, Coroutines, Late, EndOfFrame }

		internal static Phase phase;
		internal static bool assetMode;
		internal static int deferDepth;
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static int PendingWebRequests;

		internal static event Action FrameStart;
		internal static event Action PhysicsStep;
		internal static event Action FrameEnd;
		public static event Action Resetting;

		internal static bool DeferMessages => deferDepth > 0;

		public static void Step()
		{
			if (PendingWebRequests > 0)
				Thread.Sleep(5);
			Time.Advance();
			phase = Phase.Scenes;
			SceneManager.ProcessPending();
			if (Time.deltaTime > 0f)
			{
				phase = Phase.Fixed;
				// FixedUpdate runs once per frame whenever deltaTime is above zero; Unity runs it
				// once per fixed timestep, which can be zero, one or several times a frame.
				CallAll("FixedUpdate");
				PhysicsStep?.Invoke();
				Coroutines.Resume(Coroutines.Wait.Fixed);
			}
			phase = Phase.Start;
			FrameStart?.Invoke();
			RunStarts();
			phase = Phase.Update;
			CallAll("Update");
			phase = Phase.Coroutines;
			Coroutines.Resume(Coroutines.Wait.Frame);
			phase = Phase.Late;
			CallAll("LateUpdate");
			// OnGUI is called once per frame here, while Unity calls it once per GUI event,
			// usually several times a frame.
			CallAll("OnGUI");
			phase = Phase.EndOfFrame;
			Coroutines.Resume(Coroutines.Wait.EndOfFrame);
			// Objects passed to Destroy are removed only after the end-of-frame coroutines, so
			// those coroutines still see them; Unity removes them after the update loop, before
			// rendering.
			for (int i = 0; i < 10 && pendingDestroy.Count > 0; i++)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			FrameEnd?.Invoke();
			phase = Phase.Idle;
		}

		// Game time passed; while the game is paused (timeScale 0) real frame time counts instead.
		public static void Run(float seconds)
		{
			float elapsed = 0f;
			while (elapsed < seconds - 1e-5f)
			{
				Step();
				elapsed += Time.timeScale > 0f ? Time.deltaTime : Time.unscaledDeltaTime;
			}
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float elapsed = 0f;
			while (!condition())
			{
				if (elapsed >= maxSeconds - 1e-5f)
					return false;
				Step();
				elapsed += Time.timeScale > 0f ? Time.deltaTime : Time.unscaledDeltaTime;
			}
			return true;
		}

		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (GameObject go in GameObject.live)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			GameObject.live.Clear();
			Coroutines.running.Clear();
			pendingDestroy.Clear();
			assetMode = false;
			deferDepth = 0;
			phase = Phase.Idle;
			PendingWebRequests = 0;
			Time.ResetTime();
			SceneManager.ResetScenes();
			Resources.ResetCache();
			PlayerPrefs.DeleteAll();
			Application.ResetValues();
			Screen.ResetValues();
		}

		public static void RegisterScene(string sceneName, Action build)
		{
			SceneManager.builders[sceneName] = build;
		}

		public static void RegisterResource(string path, Func<Object> load)
		{
			Resources.loaders[Resources.Normalize(path)] = load;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.live)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb)
						list.Add(mb);
			return list;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					Messages.Call(mb, message);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var due = Behaviours().Where(mb => !mb.started && mb.awoken).ToList();
				bool any = false;
				foreach (MonoBehaviour mb in due)
					if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
					{
						mb.started = true;
						any = true;
						Messages.Call(mb, "Start");
					}
				if (!any)
					break;
			}
		}

		// Awake/OnEnable for every live object that is active and not yet told (after a scene build).
		internal static void ActivateAll()
		{
			foreach (GameObject go in GameObject.live.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && go.Messaging && go.activeInHierarchy)
						mb.Activate();
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				DestroyTree(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			if (obj is Component c)
			{
				if (c is MonoBehaviour mb && c.go.Messaging)
				{
					mb.Deactivate();
					if (mb.awoken)
						Messages.Call(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
			}
			obj.destroyed = true;
		}

		internal static void DestroyTree(GameObject root)
		{
			var all = new List<GameObject>();
			Gather(root, all);
			foreach (GameObject go in all)
				if (go.Messaging)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb)
							mb.Deactivate();
			foreach (GameObject go in all)
				if (go.Messaging)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken)
							Messages.Call(mb, "OnDestroy");
			root.transform.DetachFromParent();
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			GameObject.live.RemoveAll(g => g.destroyed);
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children)
				Gather(child.gameObject, all);
		}
	}
}
