// Stand-in for Unity's message dispatch: finds Awake/Update/SendMessage targets by reflection, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The method of that name with no parameter or one (one preferred when withArg), searched from the most derived type.
		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (cache.TryGetValue((type, name, withArg), out MethodInfo found))
				return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null)
						zero = m;
					else if (n == 1 && one == null)
						one = m;
				}
			found = withArg ? one ?? zero : zero ?? one;
			cache[(type, name, withArg)] = found;
			return found;
		}

		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name, false);
			if (m != null && m.GetParameters().Length == 0)
				Invoke(b, m, null);
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed)
					continue;
				MethodInfo m = Find(b.GetType(), name, arg != null);
				if (m == null)
					continue;
				received = true;
				Invoke(b, m, m.GetParameters().Length == 1 ? new[] { Convert(arg, m) } : null);
			}
			return received;
		}

		internal static object Convert(object value, MethodInfo m)
		{
			Type pt = m.GetParameters()[0].ParameterType;
			if (value == null)
				return pt.IsValueType ? Activator.CreateInstance(pt) : null;
			if (pt.IsInstanceOfType(value) || !(value is IConvertible) || !pt.IsPrimitive)
				return value;
			return System.Convert.ChangeType(value, pt);
		}

		// Exceptions in game callbacks are logged and the frame goes on, as in Unity.
		internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(b, args) is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
