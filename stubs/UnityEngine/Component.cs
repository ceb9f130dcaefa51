// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the script side of the object model and player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// This only compares strings; Unity reports an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
		public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool enabledQuiet { set { _enabled = value; } }
		public bool enabled { get { return _enabled; } set { if (_enabled == value) return; _enabled = value; PlayerLoop.Sync(this); } }
		public bool isActiveAndEnabled { get { return live; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = PlayerLoop.Method(GetType(), methodName, value == null ? 0 : 1);
			return PlayerLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, name = methodName, time = Time.time + time, rate = -1f }); }
		/// <summary>
		/// This does not check repeatRate; Unity rejects a rate at or below 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, name = methodName, time = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }
		public bool IsInvoking() { return PlayerLoop.invokes.Exists(i => i.owner == (object)this); }
		public bool IsInvoking(string methodName) { return PlayerLoop.invokes.Exists(i => i.owner == (object)this && i.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
