// Stand-in for Unity's player loop: frames of 1/30 s with Start, FixedUpdate, Update, LateUpdate, coroutines,
// Invoke, end-of-frame destruction and scene loads. The host and tests drive it through PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float frameLength = 1f / 30f;
		public static event Action onFixedStep;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> behaviours = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int loadingAsset;
		internal static string pendingLevel;

		internal class Invocation { public MonoBehaviour owner; public string name; public float time, rate; }

		public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / frameLength - 0.001f)); }

		public static void Step()
		{
			Time.BeginFrame(frameLength);
			StartPass();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				Pass("FixedUpdate");
				onFixedStep?.Invoke();
				Resume(c => c.wait is WaitForFixedUpdate);
				Time.inFixedStep = false;
			}
			Pass("Update");
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.time > Time.time) continue;
				if (i.rate > 0f) i.time += i.rate; else invokes.Remove(i);
				if (i.owner) Call(i.owner, i.name, null);
				else invokes.Remove(i);
			}
			Resume(c => c.frame < Time.frameCount && (c.wait is WaitForSeconds w ? c.until <= Time.time
				: c.wait is Coroutine o ? o.done : c.wait is AsyncOperation a ? a.isDone
				: !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)));
			// the animators' IK pass: scripts beside an enabled Animator get OnAnimatorIK for the base layer
			foreach (var c in behaviours.ToArray())
				if (c.live && c.started && !c.destroyed && c.go.GetComponent<Animator>() is Animator a && a.enabled) Call(c, "OnAnimatorIK", 0);
			Pass("LateUpdate");
			Resume(c => c.wait is WaitForEndOfFrame);
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) LoadLevelNow();
		}

		public static void Reset()
		{
			// the application ends: every object gets its OnDisable/OnDestroy, so the game's statics let go of it
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			pendingLevel = null;
			loadingAsset = 0;
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
			Time.Reset();
			Resources.cache.Clear();
		}

		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
		public static void SendApplicationQuit() { Broadcast("OnApplicationQuit", null); }
		static void Broadcast(string message, object value)
		{
			foreach (var c in behaviours.ToArray()) if (c.live && !c.destroyed) Call(c, message, value);
		}

		static void LoadLevelNow()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (var g in objects.ToArray()) if (g.transform.parent == null && !g.keep) DestroyNow(g);
			Application.loadedLevelName = level;
			Application.loadedLevel = Application.LevelIndex(level);
			Time.timeSinceLevelLoad = 0f;
			Application.sceneBuilder?.Invoke(level);
		}

		static void StartPass()
		{
			for (bool more = true; more;)
			{
				more = false;
				foreach (var c in behaviours.ToArray())
					if (c.live && !c.started && !c.destroyed) { c.started = true; more = true; Call(c, "Start", null); }
			}
		}

		static void Pass(string method)
		{
			behaviours.RemoveAll(c => c.destroyed);
			foreach (var c in behaviours.ToArray())
				if (c.live && c.started && !c.destroyed) Call(c, method, null);
		}

		// Awake when the object is first active, then OnEnable/OnDisable as enabled and active change.
		internal static void Sync(Component c)
		{
			var g = c.go;
			if (c.destroyed || g == null || g.isAsset) return;
			bool active = g.activeInHierarchy && !g.dying && !c.dying;
			if (active && !c.awoken) { c.awoken = true; Call(c, "Awake", null); if (c.destroyed) return; }
			bool want = active && (!(c is Behaviour b) || b.enabled);
			if (want == c.live) return;
			c.live = want;
			if (!active && c is MonoBehaviour m) StopCoroutines(m, r => true);
			Call(c, want ? "OnEnable" : "OnDisable", null);
		}

		internal static void SyncTree(GameObject g)
		{
			foreach (var c in g.components.ToArray()) Sync(c);
			foreach (var t in g.transform.children.ToArray()) SyncTree(t.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
				foreach (var x in tree) x.dying = true;
				SyncTree(g);
				foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c.awoken && !(c is Transform)) Call(c, "OnDestroy", null);
				g.transform._parent?.children.Remove(g.transform);
				foreach (var x in tree)
				{
					x.destroyed = true;
					objects.Remove(x);
					foreach (var c in x.components) c.destroyed = true;
				}
			}
			else if (o is Component c)
			{
				// Destroying a Transform does nothing here, without any message; Unity logs an
				// error that a Transform can't be destroyed and leaves it in place.
				if (c is Transform) return;
				c.dying = true;
				Sync(c);
				if (c.awoken) Call(c, "OnDestroy", null);
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				if (o is ScriptableObject) Call(o, "OnDestroy", null);
				o.destroyed = true;
			}
		}

		// Reflection: lifecycle and message methods, private or public, cached per type.
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[key] = m;
		}

		// Calls a method by name, with the value when it takes one. Returns whether one was found.
		internal static bool Call(Object target, string name, object value)
		{
			var type = target.GetType();
			MethodInfo m = null;
			object[] args = null;
			if (value != null && (m = Method(type, name, 1)) != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) args = new[] { value };
			else m = Method(type, name, 0);
			if (m == null) return false;
			try
			{
				if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, name);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner) && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && ready(c)) Advance(c);
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
				var e = co.stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
	}
}
