// Stand-in for UnityEngine.EventSystems: the event system, pointer events and handler interfaces,
// and Tap, which delivers a tap on a UI object as Unity's touch input module would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId, clickCount;
		public Vector2 position, pressPosition;
		public InputButton button;
		public GameObject pointerEnter, pointerPress;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> _systems = new List<EventSystem>();
		public static EventSystem current { get { _systems.RemoveAll(s => s == null); return _systems.Count > 0 ? _systems[0] : null; } }

		/// <summary>True while a touch of the host is over a UI object (the host sets it; Tap sets it while it delivers).</summary>
		public static bool pointerOverUI;

		public GameObject currentSelectedGameObject { get; private set; }
		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }

		protected override void OnEnable() { _systems.Add(this); }
		protected override void OnDisable() { _systems.Remove(this); }

		/// <summary>A tap as Unity's touch input module sends it: enter on the object and its parents, down to the
		/// first handler up the hierarchy (else the click handler is pressed), up, click when the pressed object
		/// is the click handler, then exit.</summary>
		public static void Tap(GameObject go, Vector2 position = default(Vector2))
		{
			var ev = new PointerEventData(current) { position = position, pressPosition = position, clickCount = 1 };
			bool wasOver = pointerOverUI;
			pointerOverUI = true;
			try
			{
				for (Transform t = go.transform; t != null; t = t.parent)
					Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(ev));
				ev.pointerEnter = go;
				ev.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(ev)) ?? GetEventHandler<IPointerClickHandler>(go);
				if (ev.pointerPress != null)
					Execute<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
				if (ev.pointerPress != null && ev.pointerPress == GetEventHandler<IPointerClickHandler>(go))
					Execute<IPointerClickHandler>(ev.pointerPress, h => h.OnPointerClick(ev));
				ev.pointerPress = null;
				for (Transform t = go.transform; t != null; t = t.parent)
					Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(ev));
				ev.pointerEnter = null;
			}
			finally { pointerOverUI = wasOver; }
		}

		static List<T> Handlers<T>(GameObject go) where T : class
		{
			var list = new List<T>();
			if (go == null || !go.activeInHierarchy) return list;
			foreach (Component c in go.GetComponents<Component>())
			{
				var b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled)) list.Add(c as T);
			}
			return list;
		}

		static bool Execute<T>(GameObject go, System.Action<T> functor) where T : class
		{
			var list = Handlers<T>(go);
			foreach (T h in list) functor(h);
			return list.Count > 0;
		}

		static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> functor) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Execute(t.gameObject, functor)) return t.gameObject;
			return null;
		}

		static GameObject GetEventHandler<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public abstract class PointerInputModule : BaseInputModule { }
	public class StandaloneInputModule : PointerInputModule { }
	public class TouchInputModule : PointerInputModule { }
}
