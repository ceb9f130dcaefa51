// Stand-in for UnityEngine.UI (uGUI), Canvas and CanvasGroup: plain state, except that buttons,
// toggles and toggle groups answer pointer clicks and raise their events as Unity's do.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		Material _material;
		static Material _defaultMaterial;
		// Unity hands out the default UI material when none is set.
		public Material material
		{
			get { return _material ?? (_defaultMaterial ?? (_defaultMaterial = new Material(Shader.Find("UI/Default")))); }
			set { _material = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float _fillAmount = 1f;
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public SpriteState spriteState;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

		/// <summary>Interactable, and no CanvasGroup above it forbids it (as Unity checks).</summary>
		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			// Every CanvasGroup above counts here, unlike Unity, which skips disabled groups and
			// stops climbing at one that ignores parent groups.
			for (Transform t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && !g.interactable) return false;
			}
			return true;
		}

		/// <summary>
		/// These bodies are empty here; Unity's versions track pointer state, run colour or sprite
		/// transitions and, on pointer down, select the object.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool _isOn;

		/// <summary>As Unity: a change is sent to onValueChanged; turning on turns the group's others off,
		/// and the last toggle on in a group that may not be all off stays on.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				if (group != null && IsActive())
				{
					group.RegisterToggle(this);
					if (_isOn || (!group.AnyTogglesOn() && !group.allowSwitchOff))
					{
						_isOn = true;
						group.NotifyToggleOn(this);
					}
				}
				onValueChanged.Invoke(_isOn);
			}
		}

		protected override void OnEnable() { if (group != null) group.RegisterToggle(this); }
		protected override void OnDisable() { if (group != null) group.UnregisterToggle(this); }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		readonly List<Toggle> _toggles = new List<Toggle>();

		public void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }
		public void NotifyToggleOn(Toggle toggle)
		{
			// No membership check here, unlike Unity, which throws when the toggle is not part of
			// this group.
			foreach (Toggle t in _toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}
		public bool AnyTogglesOn() { return _toggles.Exists(t => t.isOn); }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// This is a plain field here; Unity's text property also applies the field's limits and
		/// validation and raises onValueChanged.
		/// </summary>
		public string text = "";
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow { }
}
