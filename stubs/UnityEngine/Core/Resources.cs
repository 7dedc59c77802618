// Stand-in for UnityEngine.Resources and TextAsset: host-registered prefabs, text files under Resources/, blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
		/// <summary>
		/// These bytes are the already decoded text encoded again as UTF-8, so they can differ from
		/// the raw file bytes that Unity's TextAsset.bytes gives (for example, binary or non-UTF-8
		/// content).
		/// </summary>
		public byte[] bytes => Encoding.UTF8.GetBytes(text);
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> loaders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml" };
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

		internal static void ResetCache()
		{
			loaders.Clear();
			cache.Clear();
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			path = Normalize(path);
			if (loaders.ContainsKey(path))
				return Fit(Registered(path), type);
			string key = path + "|" + type.FullName;
			if (cache.TryGetValue(key, out Object hit))
				return hit;
			Object made = null;
			// In this stub, any other concrete type that is neither a GameObject nor a Component
			// gets a new blank instance for any path. Unity returns null when no asset exists at
			// the path.
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null && (type == typeof(TextAsset) || TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())))
					made = new TextAsset(File.ReadAllText(file));
			}
			else if (!type.IsAbstract && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
				made = (Object)Activator.CreateInstance(type, true);
			if (made != null)
				made.objName = Path.GetFileName(path);
			return cache[key] = made;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			path = Normalize(path);
			T[] registered = loaders.Keys.Where(k => path.Length == 0 || k.Equals(path, StringComparison.OrdinalIgnoreCase) || k.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
				.OrderBy(k => k, StringComparer.Ordinal).Select(k => Fit(Registered(k), typeof(T))).OfType<T>().ToArray();
			if (registered.Length > 0)
				return registered;
			string dir = Path.Combine(Root, path);
			IEnumerable<string> files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new[] { FindFile(path) };
			return files.Where(f => f != null && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
				.Distinct().Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		// Every live object of the type, inactive ones too.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindLive(typeof(T), true).Cast<T>().ToArray();

		/// <summary>
		/// Nothing is unloaded here, and the returned operation is already done. Unity's
		/// UnloadUnusedAssets frees unreferenced assets and completes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		// Assets made while a registered loader runs are prefabs: outside every scene and given no messages.
		static Object Registered(string path)
		{
			if (cache.TryGetValue(path, out Object hit))
				return hit;
			bool previous = EngineLoop.assetMode;
			EngineLoop.assetMode = true;
			try
			{
				return cache[path] = loaders[path]();
			}
			finally
			{
				EngineLoop.assetMode = previous;
			}
		}

		static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static string FindFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir))
				return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}
	}
}
