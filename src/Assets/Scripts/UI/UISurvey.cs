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
        bool b = ratingButtons.AnyTogglesOn();
        if(b != continueButton.enabled)
        {
            continueButton.enabled = b;
        }
    }
}
