// Stand-in for UnityEngine.GameObject: components, activation with Awake/OnEnable/OnDisable cascade, Find, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal int sceneHandle;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objName = name;
			isAsset = EngineLoop.assetMode;
			sceneHandle = SceneManagement.SceneManager.TargetHandle;
			transform = new Transform();
			Attach(transform);
			if (!isAsset)
				live.Add(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag. Unity throws for a tag that is not defined in the Tag
		/// Manager, and CompareTag and FindGameObjectsWithTag report such a tag, where here they
		/// just find no match.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public SceneManagement.Scene scene => new SceneManagement.Scene(sceneHandle);

		internal bool Messaging => !isAsset && !destroyed && !EngineLoop.DeferMessages;

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// [RequireComponent] and [DisallowMultipleComponent] are not applied here, unlike
			// Unity's AddComponent.
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && Messaging && activeInHierarchy)
				mb.Activate();
			return c;
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy)
				ActivationChanged(activeInHierarchy);
		}

		// Sends Awake/OnEnable or OnDisable through the subtree whose activeInHierarchy just flipped to `now`.
		internal void ActivationChanged(bool now)
		{
			if (!Messaging)
				return;
			foreach (Component c in components.ToArray())
			{
				if (activeInHierarchy != now)
					return;
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (now)
						mb.Activate();
					else
						mb.Deactivate();
				}
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active && child.parent == transform)
					child.gameObject.ActivationChanged(now);
		}

		internal void SetScene(int handle)
		{
			sceneHandle = handle;
			foreach (Transform child in transform.children)
				child.gameObject.SetScene(handle);
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			Collect(list, includeInactive);
			return list.OfType<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(list, includeInactive);
			return list.Where(type.IsInstanceOfType).ToArray();
		}

		void Collect(List<Component> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(components.Where(c => !c.destroyed));
			foreach (Transform child in transform.children)
				child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in transform.children.ToArray())
				received |= child.gameObject.Broadcast(methodName, parameter);
			return received;
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			var path = parts.Where(p => p.Length > 0).ToArray();
			// One that Destroy was already called on this frame is passed over, as a scene's new camera rig takes the name of
			// the one it destroys and the scene's Start finds the rig by name.
			foreach (GameObject go in live)
			{
				// Unity's Find still returns such an object until its destruction takes effect at
				// the end of the update loop.
				if (go.destroyed || !go.activeInHierarchy || !SceneManagement.SceneManager.IsLoaded(go.sceneHandle) || EngineLoop.pendingDestroy.Contains(go))
					continue;
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.gameObject.objName == path[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && (!rooted || t == null))
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return live.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy && SceneManagement.SceneManager.IsLoaded(go.sceneHandle)).ToArray();
		}
	}
}
