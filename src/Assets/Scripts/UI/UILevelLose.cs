/*
 * Level-lost popup. Show fills the goal widgets with each goal's state, plays the lose sound,
 * tweens in the character image and opens the base popup. Restart closes the popup with the
 * restart callback stored by Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILevelLose : UIPopup
{
    public UIZombieGoalCompletion[] goalImages;
    public Image characterImage;
    public TweenVisible characterImageTween;

    protected Action _restartCallback;

    public void Show(IGoal[] goals, Sprite character, Action onRestart, Action onClose)
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            if (i >= goals.Length)
            {
                goalImages[i].gameObject.SetActive(false);
                continue;
            }
            goalImages[i].gameObject.SetActive(true);
            // Goal slots beyond the goal count are hidden, as in the level-info popup. The true
            // argument is passed through to SetGoal for each shown goal.
            goalImages[i].SetGoal(goals[i], true);
        }
        SFXManager.PlaySound("level_lose", false, 0f, 1, 0, true, 1);
        characterImage.sprite = character;
        characterImageTween.Show();

        _restartCallback = onRestart;

        Show(null, onClose);
    }

    public void Restart()
    {
        // The current restart callback is passed in as the argument before the ClosePopup override
        // clears the field. The base close still gets the delegate.
        ClosePopup(_restartCallback);
    }

    protected override void ClosePopup(Action callback)
    {
        _restartCallback = null;
        characterImageTween.Hide();
        base.ClosePopup(callback);
    }
}
