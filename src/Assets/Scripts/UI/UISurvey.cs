/*
 * Drives a rating survey panel whose continue button stays disabled until one of the rating
 * toggles is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvey : TweenVisible
{
    public ToggleGroup ratingButtons;
    public Button continueButton;
    public Toggle likeButton;
    public Toggle neutralButton;
    public Toggle dislikeButton;
    public InputField comment;

    public override void Hide(System.Action callback, float additionalDelay)
    {
        base.Hide(callback, additionalDelay);
    }

    private void Update()
    {
        bool anyRated = ratingButtons.AnyTogglesOn();
        // This enables the Button component itself, not its interactable flag, and writes only
        // when the state changes.
        if(anyRated != continueButton.enabled)
        {
            continueButton.enabled = anyRated;
        }
    }
}
