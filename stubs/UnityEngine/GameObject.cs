// Stand-in for UnityEngine.GameObject: components, children through its transform, activation, tags, layers, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keep;
		bool _active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = PlayerLoop.loadingAsset > 0;
			bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			Attach(rect ? new RectTransform() : new Transform());
			if (!isAsset) PlayerLoop.objects.Add(this);
			if (components != null) foreach (var t in components) AddComponent(t);
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour && !isAsset) PlayerLoop.behaviours.Add(c);
			return c;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy { get { return !isAsset && !destroyed && ActiveChain; } }
		internal bool ActiveChain { get { var p = transform.parent; return _active && (p == null || p.gameObject.ActiveChain); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			PlayerLoop.SyncTree(this);
		}

		internal void SetActiveQuiet(bool value) { _active = value; }

		/// <summary>
		/// Any string compares, unlike Unity, which logs an error for a tag that is not defined in
		/// the project.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return typeof(RectTransform).IsAssignableFrom(type) ? transform.ToRect() : transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			PlayerLoop.Sync(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		IEnumerable<GameObject> Parents()
		{
			for (var t = transform; t != null; t = t.parent) yield return t.gameObject;
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
		/// <summary>
		/// Also returns components on inactive parents, unlike the generic form here and Unity,
		/// which skip inactive objects by default.
		/// </summary>
		public Component GetComponentInParent(Type type) { return Parents().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Parents().Where(g => includeInactive || g.activeInHierarchy || g.isAsset).SelectMany(g => g.components.OfType<T>()).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(new[] { this }, methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(Parents(), methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Send(Tree(false), methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in targets.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && PlayerLoop.Call(c, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var g in PlayerLoop.objects.ToArray())
					if (g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
					{
						var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return PlayerLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// An undefined tag simply matches nothing and gives an empty array, unlike Unity, which
		/// throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
