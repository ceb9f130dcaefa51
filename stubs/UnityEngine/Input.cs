// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode. The host (the device's part) feeds fingers and keys through
// SetTouch/ClearTouches/SetKeyDown; what it sets shows from the next frame that reads Input, and phases move on per frame
// as Unity's do: Began or Moved for one frame, then Stationary; Ended or Canceled for one frame, then the touch is gone.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public struct Touch
	{
		public int fingerId, tapCount;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		class Entry { public Touch touch; public int shown = -1; public float time; }
		static readonly List<Entry> _touches = new List<Entry>();
		static readonly Dictionary<KeyCode, int> _keys = new Dictionary<KeyCode, int>();
		static int _frame = -1;
		public static bool multiTouchEnabled = true;

		public static void SetTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
		{
			var e = _touches.Find(x => x.touch.fingerId == fingerId);
			if (e == null) _touches.Add(e = new Entry { touch = new Touch { fingerId = fingerId, position = position, tapCount = 1 }, time = Time.unscaledTime });
			e.touch.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - e.touch.position;
			e.touch.deltaTime = Time.unscaledTime - e.time;
			e.touch.position = position; e.touch.phase = phase; e.time = Time.unscaledTime; e.shown = -1;
		}
		public static void ClearTouches() { _touches.Clear(); }
		public static void SetKeyDown(KeyCode key) { _keys[key] = -1; }

		static void Advance()
		{
			int f = Time.frameCount;
			if (f == _frame) return;
			_frame = f;
			_touches.RemoveAll(e => e.shown >= 0 && e.shown < f && e.touch.phase >= TouchPhase.Ended);
			foreach (var e in _touches)
			{
				if (e.shown < 0) e.shown = f;
				else if (e.shown < f && e.touch.phase != TouchPhase.Stationary) { e.touch.phase = TouchPhase.Stationary; e.touch.deltaPosition = Vector2.zero; }
			}
			foreach (var k in new List<KeyCode>(_keys.Keys)) if (_keys[k] < 0) _keys[k] = f; else if (_keys[k] < f) _keys.Remove(k);
		}
		public static int touchCount { get { Advance(); return multiTouchEnabled || _touches.Count == 0 ? _touches.Count : 1; } }
		public static Touch GetTouch(int index) { Advance(); return _touches[index].touch; }
		public static Touch[] touches { get { var t = new Touch[touchCount]; for (int i = 0; i < t.Length; i++) t[i] = _touches[i].touch; return t; } }
		public static bool GetKeyDown(KeyCode key) { Advance(); return _keys.ContainsKey(key); }
		public static bool GetKey(KeyCode key) => GetKeyDown(key);
		// The mouse follows the first finger, as on a phone.
		public static Vector3 mousePosition => touchCount > 0 ? (Vector3)GetTouch(0).position : Vector3.zero;
		public static bool GetMouseButtonDown(int button) => button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && touchCount > 0 && GetTouch(0).phase >= TouchPhase.Ended;
		public static bool GetMouseButton(int button) => button == 0 && touchCount > 0 && GetTouch(0).phase < TouchPhase.Ended;
	}
}
