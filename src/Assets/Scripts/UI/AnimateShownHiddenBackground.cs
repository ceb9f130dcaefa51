/*
 * Extends the text animator so that Show and SnapShow with text also resize a sliced background
 * mesh to the text's renderer bounds.
 */
using UnityEngine;

public class AnimateShownHiddenBackground : AnimateShownHiddenText {

	public SlicedMesh background;
	
	public override void Show(string text, System.Action callback) {
		base.Show(text, callback);
		// Runs after the base call has assigned the new text, so the bounds match it.
		FitToText();
	}
	
	public override void SnapShow(string text) {
		base.SnapShow(text);
		FitToText();
	}
	
	protected void FitToText() {
		//slicedmesh is currently using local bounds, so we do this mess
		Vector3 scale = _transform.localScale;
		_transform.localScale = Vector3.one;
		background.FitToBounds(textMesh.GetComponent<Renderer>().bounds, true);
		_transform.localScale = scale;
	}
}
