/*
 * Plays the level intro screen. It shows the goals, the player's character and name, then hides
 * itself and reports when it is done. IntroduceLevel fills one goal slot per goal and stores the
 * finish callback. It asks the persistent UI to end the loading screen and then call Show. When
 * the show tween finishes, a coroutine waits showDuration and then hides. When the hide tween
 * finishes, the screen deactivates.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIGoalSummary : TweenVisibleContainer {
	public UIZombieGoal[] goalImages;
    public Image playerImage;
    public Text playerName;
    public Text levelInstructions;
    public SoundCollection sounds;

	/// <summary>
	/// Seconds the screen stays fully shown before it hides on its own.
	/// </summary>
	public float showDuration = 2;
	
	protected System.Action _onFinish;

	public void IntroduceLevel(IGoal[] goals, Character c, int levelIndex, System.Action onDone) {
		for (int i = 0; i < goalImages.Length; i++) {
			// Unused slots are turned off. If there are more goals than slots, the extra goals are
			// not shown.
			goalImages[i].gameObject.SetActive(i < goals.Length);
			if (i < goals.Length) goalImages[i].SetGoal(goals[i], true);
		}
		playerImage.sprite = c.sprite;
		playerName.text = c.displayName;
		_onFinish = onDone;
		gameObject.SetActive(true);
		// the level is built: the loading screen goes, then the goals are introduced
		UIPersistentElements.instance.FinishLoadScene(Show);
	}

    public override void Show(System.Action callback, float additionalDelay)
    {
        sounds.PlaySound("intro_begin");
        base.Show(callback, additionalDelay);
    }
	protected override void OnTweenFinished() {
		base.OnTweenFinished();
		// This runs after both the show and the hide tween. The visible flag tells which one just
		// ended.
		if (_visible) {
			StartCoroutine(DelayedHide());
		} else {
			// The hide tween has already received the callback, so the stored copy is cleared.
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
		// The finish callback runs once the hide tween completes.
		Hide(_onFinish);
	}
}
