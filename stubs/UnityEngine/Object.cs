// Stand-in for UnityEngine.Object: names, null semantics of destroyed objects, Instantiate (deep copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int _nextId;
		int _id = ++_nextId;
		string _name;
		internal bool destroyed, dying;
		public HideFlags hideFlags;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
		}

		public int GetInstanceID() { return _id; }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return _id; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			var copy = Clone(original, c => c.SetParent(parent, instantiateInWorldSpace));
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, t => { t.position = position; t.rotation = rotation; });
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, t => { t.SetParent(parent, false); t.position = position; t.rotation = rotation; });
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		static Object Clone(Object original, Action<Transform> place)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy._id = ++_nextId;
				copy.name = original.name + "(Clone)";
				Serializer.CopyCollections(copy);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = Serializer.CopyTree(source, map);
			root.name = source.name + "(Clone)";
			place?.Invoke(root.transform);
			PlayerLoop.SyncTree(root);
			return map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) PlayerLoop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored here, so an asset is destroyed either way; Unity refuses to destroy
		/// an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { PlayerLoop.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.gameObject;
			// Here a child marks its whole root tree as kept; Unity only accepts root objects and
			// warns for a child instead.
			if (g != null) g.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var g in PlayerLoop.objects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (var c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
