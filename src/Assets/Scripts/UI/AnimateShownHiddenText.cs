/*
 * Adds text to the transform show and hide animator. The show forms assign the given string to a
 * UI Text after starting the base animation, and SetText changes the text without animating.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class AnimateShownHiddenText : AnimateShownHidden
{	
	public Text textMesh;
	
	public virtual void Show(string text, Action callback) {
		base.Show(callback);
		textMesh.text = text;
	}
	
	public virtual void ShowDelayed(string text, Action callback, float delay) {
		base.ShowDelayed(callback, delay);
		textMesh.text = text;
	}
	
	public virtual void SetText(string text) {
		textMesh.text = text;
	}
	
	public virtual void SnapShow(string text) {
		base.SnapShow();
		textMesh.text = text;
	}
}
