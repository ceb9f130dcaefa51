using System;
using UnityEngine;

// A RectTransform pose to snap or tween to: position and size, and the anchors too when anchors is set.
[Serializable]
public struct GoKitLiteRectSettings
{
	public bool anchors;
	public Vector2 anchorMin;
	public Vector2 anchorMax;
	public Vector2 anchoredPosition;
	public Vector2 sizeDelta;

	// the pose t has now, setting the same parts as template
	public GoKitLiteRectSettings(GoKitLiteRectSettings template, RectTransform t)
	{
		anchors = template.anchors;
		anchorMin = t.anchorMin;
		anchorMax = t.anchorMax;
		anchoredPosition = t.anchoredPosition;
		sizeDelta = t.sizeDelta;
	}

	public void SnapTransform(RectTransform t)
	{
		if (anchors)
		{
			t.anchorMin = anchorMin;
			t.anchorMax = anchorMax;
		}
		t.anchoredPosition = anchoredPosition;
		t.sizeDelta = sizeDelta;
	}

	public static GoKitLiteRectSettings Lerp(GoKitLiteRectSettings from, GoKitLiteRectSettings to, float t)
	{
		to.anchorMin = from.anchorMin + (to.anchorMin - from.anchorMin) * t;
		to.anchorMax = from.anchorMax + (to.anchorMax - from.anchorMax) * t;
		to.anchoredPosition = from.anchoredPosition + (to.anchoredPosition - from.anchoredPosition) * t;
		to.sizeDelta = from.sizeDelta + (to.sizeDelta - from.sizeDelta) * t;
		return to;
	}
}
