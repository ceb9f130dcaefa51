/*
 * Draws a moving sheen and a scale pulse on a UI image while it is highlighted. Awake gives the
 * image its own material copy and finds the nearest Canvas above it. Each frame, Update builds a
 * matrix that places the sheen along the image in canvas space and passes its inverse to the
 * shader. It then scales the image by the pulse curve. Both animations use unscaled real time, so
 * they keep running while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageHighlight : MonoBehaviour {
    public Image image;

	public bool highlighted;
	
	public AnimationCurve sheenAnimation;
	public AnimationCurve pulseAnimation;

	protected bool _ignoreHighlight;

    protected Transform _canvasTransform;

    protected Material _imageMaterial;
    protected RectTransform _transform;

    protected virtual void Awake() {
        // A private material copy, so setting the sheen matrix does not change other images that
        // share the material.
        _imageMaterial = Instantiate(image.material);
        image.material = _imageMaterial;
        _transform = image.GetComponent<RectTransform>();

        if (!_transform) {
            return;
        }

        //Find the base canvas
        for (Transform t = _transform.parent; t != null; t = t.parent) {
            if (t.GetComponent<Canvas>()) {
                _canvasTransform = t;
                break;
            }
        }

        if (_canvasTransform == null) {
            Debug.LogWarning("No canvas parent for button: " + gameObject.name);
        }

        // PingPong makes both curves run back and forth for as long as the time value keeps
        // growing.
        sheenAnimation.preWrapMode = WrapMode.PingPong;
        sheenAnimation.postWrapMode = WrapMode.PingPong;

        pulseAnimation.preWrapMode = WrapMode.PingPong;
        pulseAnimation.postWrapMode = WrapMode.PingPong;
    }

    protected virtual void Update() {
        if (!_canvasTransform) {
            return;
        }

        float p; //Position
        float s; //Scale
        // When not highlighted, the sheen sits at its start and the scale is 1, so the image
        // returns to normal size.
        if (!highlighted || _ignoreHighlight) {
            p = 0.0f;
            s = 1.0f;
        }
        else {
            p = sheenAnimation.Evaluate(Time.realtimeSinceStartup);
            s = pulseAnimation.Evaluate(Time.realtimeSinceStartup);
        }

        //Calculate local one, so we can normalize up the LONG dimension
        float longDimension = (_transform.rect.size.y * _transform.localScale.y);
        //Normalized position fo canvas
        Vector3 pos = _canvasTransform.InverseTransformPoint(_transform.position);
        // As p goes from 0 to 1, the sheen origin moves from the long dimension left of the rect
        // to its right edge. For example, with width 100, height 50 and scale 1, it moves from
        // min.x − 50 to min.x + 100. The height, taken with the scale set last frame, is the unit
        // size. The inverse matrix lets the shader map vertices into sheen space.
        Matrix4x4 vertexTransform = Matrix4x4.TRS(new Vector3(pos.x + (_transform.rect.min.x - longDimension) + (_transform.rect.size.x + longDimension) * p,
                                                              pos.y + _transform.rect.min.y * _transform.localScale.y, 0),
                                                 _transform.rotation, new Vector3(longDimension, longDimension, 1));
        _imageMaterial.SetMatrix("_VertexTransform", vertexTransform.inverse);

        //Scale slightly
        _transform.localScale = new Vector3(s, s, s);
    }
}
