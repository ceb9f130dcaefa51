// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local and world position/rotation/scale, rect data.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Nothing in this stub sets hasChanged, unlike Unity, which sets it to true whenever the
		/// transform changes.
		/// </summary>
		public bool hasChanged;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == null) p = null;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (go != null) PlayerLoop.SyncTree(go);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return _parent == null ? m : _parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
		public Vector3 InverseTransformVector(Vector3 v) { return worldToLocalMatrix.MultiplyVector(v); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				t = part == ".." ? t._parent : t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
		/// <summary>
		/// A root gives 0 here, unlike Unity, where a root's index is its place among the scene's
		/// root objects.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// Roots stay where they are in this stub, while Unity reorders them among the scene's
			// root objects.
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		internal Transform ToRect()
		{
			if (this is RectTransform) return this;
			var r = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale, _parent = _parent, go = go };
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
			foreach (var c in children) { r.children.Add(c); c._parent = r; }
			go.components[0] = r;
			destroyed = true;
			return r;
		}
		internal virtual void CopyTo(Transform t)
		{
			t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f), pivot = new Vector2(0.5f, 0.5f);

		Rect ParentRect { get { return _parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }
		Vector2 Anchor
		{
			get
			{
				var r = ParentRect;
				return new Vector2(r.x + r.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), r.y + r.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
			}
		}
		public Vector2 anchoredPosition
		{
			get { var a = Anchor; return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
			set { var a = Anchor; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}
		public Rect rect
		{
			get
			{
				var r = ParentRect;
				float w = sizeDelta.x + r.width * (anchorMax.x - anchorMin.x), h = sizeDelta.y + r.height * (anchorMax.y - anchorMin.y);
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}
		public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
		{
			var r = ParentRect;
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - r.width * (anchorMax.x - anchorMin.x), sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size - r.height * (anchorMax.y - anchorMin.y));
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			// The array is not checked here; Unity logs an error and returns when it is null or
			// has fewer than four elements.
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
			corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
			corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
			corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
		}
		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			if (t is RectTransform r) { r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.sizeDelta = sizeDelta; r.pivot = pivot; }
		}

		public enum Axis { Horizontal, Vertical }
	}
}
