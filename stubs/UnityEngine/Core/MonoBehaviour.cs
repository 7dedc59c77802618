// Stand-in for UnityEngine.MonoBehaviour and ScriptableObject: message state and coroutine start/stop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledSent;

		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake");
			}
			if (enabledValue && !enabledSent && !destroyed && go.activeInHierarchy)
			{
				enabledSent = true;
				Messages.Call(this, "OnEnable");
			}
		}

		internal void Deactivate(bool stopCoroutines = true)
		{
			if (stopCoroutines)
				Coroutines.StopAll(this);
			if (enabledSent)
			{
				enabledSent = false;
				Messages.Call(this, "OnDisable");
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { Messages.Convert(value, m) } : null);
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Coroutines.Stop(this, c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutines.Stop(this, c => c.routine == routine);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}
	}

	/// <summary>
	/// This class adds nothing to Object in this stub, unlike Unity's ScriptableObject, which
	/// provides static CreateInstance methods for making instances.
	/// </summary>
	public class ScriptableObject : Object
	{
	}
}
