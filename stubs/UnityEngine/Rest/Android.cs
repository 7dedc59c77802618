// Stand-in for Unity's Android bridge: records every Java call and returns defaults (a recording object for AndroidJavaObject results).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static AndroidJavaObject()
		{
			EngineLoop.Resetting += () => Calls.Clear();
		}

		// Host API: "<java name>.<method>(<args>)" for each call, in order.
		public static readonly List<string> Calls = new List<string>();

		internal readonly string javaName;

		/// <summary>
		/// The arguments are ignored, and construction adds nothing to Calls; Unity instead builds
		/// the Java object through JNI.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			javaName = className;
		}

		internal T Record<T>(string method, object[] args)
		{
			Calls.Add(javaName + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.javaName : a + "")) + ")");
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(javaName + "." + method);
			return default;
		}

		public void Call(string methodName, params object[] args) => Record<object>(methodName, args);

		/// <summary>
		/// Empty here; Unity releases the Java reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Record<ReturnType>(methodName, args);
		public FieldType GetStatic<FieldType>(string fieldName) => Record<FieldType>(fieldName, null);
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() => 0;
	}
}
