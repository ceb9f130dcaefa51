// Stand-in for Unity's serializer: which fields a script keeps (public or [SerializeField]), the deep copy that
// Instantiate makes, and JSON onto those fields as JsonUtility does (for Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		static bool Engine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// The stand-in's own types keep all their state; the game's keep public and [SerializeField] fields of serializable types.
		internal static FieldInfo[] Fields(Type type)
		{
			if (fields.TryGetValue(type, out var list)) return list;
			var found = new List<FieldInfo>();
			for (var t = type; t != null && !bases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (Engine(t) || (f.IsPublic && !f.IsInitOnly || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)))
						found.Add(f);
			return fields[type] = found.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| Engine(t) && !t.IsInterface || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Delegate _: return null;
				case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
					return arr;
				case IList l when v.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) if (!(x is Delegate)) list.Add(Copy(x, map, depth + 1));
					return list;
				case IDictionary d: return Activator.CreateInstance(v.GetType(), d);
			}
			var t = v.GetType();
			// Past depth ten, this stub keeps the original reference, so the copy shares it;
			// Unity's serializer stops at depth ten and warns.
			if (t.IsValueType || depth > 10 || !(Engine(t) || t.IsDefined(typeof(SerializableAttribute), false))) return v;
			var copy = RuntimeHelpers.GetUninitializedObject(t);
			try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { }
			foreach (var f in Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
			return copy;
		}

		// Instantiate: the tree with its components, fields copied, references into the tree pointing at the copies.
		internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = Build(source, map, pairs);
			foreach (var p in pairs)
				foreach (var f in Fields(p.Key.GetType())) f.SetValue(p.Value, Copy(f.GetValue(p.Key), map, 0));
			return root;
		}

		static GameObject Build(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
			g.SetActiveQuiet(source.activeSelf);
			g.layer = source.layer;
			g.tag = source.tag;
			g.hideFlags = source.hideFlags;
			map[source] = g;
			map[source.transform] = g.transform;
			source.transform.CopyTo(g.transform);
			foreach (var c in source.components.Skip(1))
			{
				var n = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				if (c is Behaviour b) ((Behaviour)n).enabledQuiet = b.enabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var child in source.transform.children)
			{
				var t = Build(child.gameObject, map, pairs).transform;
				t._parent = g.transform;
				g.transform.children.Add(t);
			}
			return g;
		}

		// Instantiate of a non-GameObject asset: a copy with its own collections.
		internal static void CopyCollections(object o)
		{
			// Only fields that hold collections are replaced with copies here, and other fields,
			// including nested serializable objects, are left as they are; Unity's Instantiate
			// deep-copies every serialized field of the asset.
			for (var t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue(o) is ICollection c) f.SetValue(o, Copy(c, null, 0));
		}

		// JSON onto the fields (or settable properties) of an object, as JsonUtility does. A string where an Object is
		// expected names a resource, or "./path" a part of the prefab being built (root).
		internal static void Fill(object target, JsonElement json, GameObject root)
		{
			var type = target.GetType();
			foreach (var p in json.EnumerateObject())
			{
				var f = Fields(type).FirstOrDefault(x => x.Name == p.Name);
				if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root)); continue; }
				// JsonUtility writes only serialized fields; this stub also sets a public writable
				// property when no kept field has the JSON name.
				var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
			}
		}

		internal static object Convert(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt32() != 0 : v.GetBoolean();
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.ValueKind != JsonValueKind.String) return null;
				var s = v.GetString();
				if (root == null || !s.StartsWith(".")) return Resources.Load(s, t);
				var tr = s == "." ? root.transform : root.transform.Find(s.Substring(2));
				return tr == null ? null : t == typeof(GameObject) ? tr.gameObject : (object)tr.GetComponent(t);
			}
			if (t.IsArray)
			{
				var items = v.EnumerateArray().ToArray();
				var arr = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], t.GetElementType(), root), i);
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], root));
				return list;
			}
			object o;
			try { o = Activator.CreateInstance(t, true); } catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(t); }
			Fill(o, v, root);
			return o;
		}
	}
}
