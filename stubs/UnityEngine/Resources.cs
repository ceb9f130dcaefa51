// Stand-in for UnityEngine.Resources and TextAsset: assets from the Resources folder beside the program.
// name.json is a ScriptableObject (fields as JsonUtility fills them) or a prefab ({"components":[{"type":…}],"children":[…]});
// other files are TextAssets; art and sound the data does not hold load as blank placeholders of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public TextAsset() { }
		public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text); }
		public override string ToString() { return text; }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			var files = Files(path).ToArray();
			var file = type == typeof(TextAsset) ? files.OrderBy(f => f.EndsWith(".json")).FirstOrDefault() : files.OrderBy(f => !f.EndsWith(".json")).FirstOrDefault();
			// One asset per file, whatever type is asked.
			var kind = file != null && file.EndsWith(".json") && type != typeof(TextAsset) ? "" : type.IsAssignableFrom(typeof(TextAsset)) ? "text" : type.FullName;
			var key = (file ?? path.ToLowerInvariant()) + "|" + kind;
			if (!cache.TryGetValue(key, out var o) || !o) cache[key] = o = file == null ? Placeholder(path, type) : LoadFile(file, type);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Dir(path);
			if (dir == null) return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')).Distinct()
				.Select(p => Load(p, type)).Where(o => o != null).ToArray();
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// The asset is loaded during the call, and the request is returned already done; Unity's
		/// LoadAsync loads in the background and completes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true }; }

		public static void UnloadAsset(Object assetToUnload)
		{
			// Only the cache entries that hold this object are dropped, so the next Load of its
			// path builds a new object; Unity frees the asset's memory and refuses GameObjects and
			// components, which this stub accepts.
			foreach (var k in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray()) cache.Remove(k);
		}
		/// <summary>
		/// Frees nothing and is done at once; Unity unloads the assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		// Paths match case-insensitively, as in Unity.
		static string Dir(string path)
		{
			var dir = Root;
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(dir)) return null;
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			return dir;
		}
		static IEnumerable<string> Files(string path)
		{
			int slash = path.LastIndexOf('/');
			var dir = Dir(slash < 0 ? "" : path.Substring(0, slash));
			var name = path.Substring(slash + 1);
			if (dir == null) return new string[0];
			return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
		}

		static Object LoadFile(string file, Type type)
		{
			var name = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".json") && type != typeof(TextAsset))
			{
				var json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
				if (json.TryGetProperty("components", out _) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
					return Prefab(json, name);
				var t = json.TryGetProperty("type", out var tn) && tn.ValueKind == JsonValueKind.String ? FindType(tn.GetString()) : type;
				if (t == null || t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
				var so = (ScriptableObject)Activator.CreateInstance(t, true);
				so.name = name;
				Serializer.Fill(so, json, null);
				return ScriptableObject.Awake(so);
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return Placeholder(file, type);
			return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
		}

		static GameObject Prefab(JsonElement json, string name)
		{
			PlayerLoop.loadingAsset++;
			try
			{
				var fills = new List<KeyValuePair<Component, JsonElement>>();
				var root = Build(json, name, fills);
				foreach (var f in fills) Serializer.Fill(f.Key, f.Value, root);
				return root;
			}
			finally { PlayerLoop.loadingAsset--; }
		}

		static GameObject Build(JsonElement json, string name, List<KeyValuePair<Component, JsonElement>> fills)
		{
			var g = new GameObject(json.TryGetProperty("name", out var n) ? n.GetString() : name);
			if (json.TryGetProperty("active", out var a)) g.SetActiveQuiet(a.GetBoolean());
			if (json.TryGetProperty("layer", out var l)) g.layer = l.GetInt32();
			if (json.TryGetProperty("tag", out var tag)) g.tag = tag.GetString();
			if (json.TryGetProperty("components", out var components))
				foreach (var c in components.EnumerateArray())
				{
					var type = FindType(c.GetProperty("type").GetString());
					if (type == null) throw new TypeLoadException("Resources: no component type " + c.GetProperty("type").GetString());
					fills.Add(new KeyValuePair<Component, JsonElement>(g.GetComponent(type) ?? g.AddComponent(type), c));
				}
			if (json.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray())
					Build(c, "GameObject", fills).transform.SetParent(g.transform, false);
			return g;
		}

		static Object Placeholder(string path, Type type)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset)
				|| typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			// Unity returns null when no asset exists at the path; this stub returns a new, empty
			// object of the requested type, named after the path.
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileNameWithoutExtension(path);
			return o;
		}

		// An engine or game object type by name in any loaded assembly (the game's is Assembly-CSharp).
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			try { Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
				if (t != null) break;
			}
			return types[name] = t;
		}
	}
}
