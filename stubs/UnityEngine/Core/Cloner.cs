// Stand-in for Unity's Instantiate: clones a GameObject tree with its components; references into the tree point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			EngineLoop.deferDepth++;
			GameObject root;
			try
			{
				root = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, map);
			}
			finally
			{
				EngineLoop.deferDepth--;
			}
			root.objName = source.objName + "(Clone)";
			if (parent != null)
				root.transform.SetParent(parent, false);
			if (worldPositionStays || parent == null)
			{
				root.transform.position = source.transform.position;
				root.transform.rotation = source.transform.rotation;
			}
			if (position.HasValue)
				root.transform.position = position.Value;
			if (rotation.HasValue)
				root.transform.rotation = rotation.Value;
			if (!EngineLoop.DeferMessages && root.activeInHierarchy)
				root.ActivationChanged(true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.objName) { tag = src.tag, layer = src.layer };
			go.SetActive(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.destroyed)
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in src.transform.children)
				if (!child.gameObject.destroyed)
					CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			var list = new List<FieldInfo>();
			// Every instance field is copied from the original, private and non-serialized ones
			// included, whereas Unity's Instantiate copies only serialized fields and leaves the
			// rest at their initial values.
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Map(f.GetValue(from), map));
		}

		// Tree objects map to their clones; arrays, lists and [Serializable] game classes are copied; anything else is shared.
		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			if (map.TryGetValue(value, out object mapped))
				return mapped;
			Type type = value.GetType();
			if (value is Object || type.IsValueType || value is string || value is Delegate)
				return value;
			if (value is Array array)
			{
				if (array.Rank != 1)
					return array.Clone();
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Map(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(Map(item, map));
				return list;
			}
			if (type.Attributes.HasFlag(TypeAttributes.Serializable) && !type.FullName.StartsWith("System.") && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			// Other reference types, such as dictionaries, end up shared by the original and the
			// clone; Unity does not serialize them, so its clone keeps the field's initial value
			// instead.
			return value;
		}
	}
}
