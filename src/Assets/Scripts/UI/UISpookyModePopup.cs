/*
 * Asks the player whether to enable spooky mode and stores the answer in UIJumpScare.spookyMode.
 * The prompt opens in Start only when UIJumpScare requests it and this is not the first launch.
 */
using UnityEngine;

public class UISpookyModePopup : UIPopup
{
    public TweenVisible background;

    protected override void Start()
    {
        base.Start();

        if(UIJumpScare.showSpookyModePrompt && !_TEMP_Progress.firstLaunch)
        {
            visible = true;
            background.visible = true;
        }
    }

    public void YesClicked()
    {
        UIJumpScare.spookyMode = true;
        Close();
    }

    public void NoClicked()
    {
        UIJumpScare.spookyMode = false;
        Close();
    }

    /// <summary>
    /// Any close that reaches this override reports the prompt to UIJumpScare and hides the
    /// background before the base closing runs.
    /// </summary>
    protected override void ClosePopup(System.Action callback)
    {
        UIJumpScare.OnShowSpookyModePrompt();
        background.Hide();
        base.ClosePopup(callback);
    }
}
