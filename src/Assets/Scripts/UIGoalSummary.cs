using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIGoalSummary : TweenVisibleContainer {
	public UIZombieGoal[] goalImages;
    public Image playerImage;
    public Text playerName;
    public Text levelInstructions;
    public SoundCollection sounds;

	public float showDuration = 2;
	
	protected System.Action _onFinish;

    public override void Show(System.Action callback, float additionalDelay)
    {
        sounds.PlaySound("intro_begin");
        base.Show(callback, additionalDelay);
    }
	protected override void OnTweenFinished() {
		base.OnTweenFinished();
		if (_visible) {
			StartCoroutine(DelayedHide());
		} else {
			_onFinish = null;
			gameObject.SetActive(false);
		}
	}

    protected void Disable() {
        gameObject.SetActive(false);
        visible = false;
    }

	protected IEnumerator DelayedHide() {
		yield return new WaitForSeconds(showDuration);
		Hide(_onFinish);
	}
}
