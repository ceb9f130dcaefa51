/*
 * Plays the "last stand" banner: two text rects slide in, pause briefly, then slide out, with
 * framing and a description shown alongside. LastStand stores the caller's callback and shows the
 * framing. It then calls the enter steps directly, so the first text and the description start
 * together, and the second text starts in the same frame. When the second text's enter tween ends,
 * a short delay starts the exit tweens. The callback fires when the second text's exit completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILastStand : MonoBehaviour {
    public RectTransform lastText;
    public RectTransform standText;

    public GoKitLiteRectSettings lastStartSettings;
    public GoKitLiteRectSettings lastEndSettings;

    public GoKitLiteRectSettings standStartSettings;
    public GoKitLiteRectSettings standEndSettings;

    public SerializedGoKitSettings lastEnterSettings;
    public SerializedGoKitSettings lastExitSettings;
    public SerializedGoKitSettings standEnterSettings;
    public SerializedGoKitSettings standExitSettings;

    public TweenVisibleBase framing;
    public TweenVisible description;

    protected System.Action _callback;

    protected GoKitLiteRectSettings _defaultLastSettings;
    protected GoKitLiteRectSettings _defaultStandSettings;

    void Awake() {
        // These settings are made before the snap below. The enter tweens use them as their
        // targets.
        _defaultLastSettings = new GoKitLiteRectSettings(lastStartSettings, lastText);
        _defaultStandSettings = new GoKitLiteRectSettings(standStartSettings, standText);

        // Both texts are snapped to their start settings and hidden until LastStand runs.
        lastStartSettings.SnapTransform(lastText);
        standStartSettings.SnapTransform(standText);

        lastText.gameObject.SetActive(false);
        standText.gameObject.SetActive(false);
    }

    public void LastStand(System.Action callback) {
        _callback = callback;
        lastText.gameObject.SetActive(true);
        standText.gameObject.SetActive(true);
        framing.Show();


        OnFramed();
    }

    protected void OnFramed() {
        SFXManager.PlaySound("last_stand");

        lastEnterSettings.RectTweenTo(lastText, _defaultLastSettings);
        description.Show();


        OnLastShown();
    }

    protected void OnLastShown() {
        standEnterSettings.RectTweenTo(standText, _defaultStandSettings, OnStandShown);
    }

    protected void OnStandShown() {
        StartCoroutine(DelayedHide());
    }

    protected IEnumerator DelayedHide() {
        // The banner holds for 0.1 s after the second text lands, then begins to leave.
        yield return new WaitForSeconds(0.1f);
        //Back Transition

        System.Action cb = _callback;
        // The callback is cleared before the exit tween takes it, so a new LastStand during the
        // exit keeps its own callback.
        _callback = null;

        description.Hide();
        framing.Hide();
        lastExitSettings.RectTweenTo(lastText, lastEndSettings);
        // Only the second text's exit gets the callback, so the caller resumes when that text
        // finishes leaving.
        standExitSettings.RectTweenTo(standText, standEndSettings, cb);
    }
}
