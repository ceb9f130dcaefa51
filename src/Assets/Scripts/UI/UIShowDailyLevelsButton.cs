/*
 * Shows the player's total stars on a button and lights its two highlights while any daily level
 * has not yet earned a star. The text is set on every enable and again on each friends-scores
 * refresh, whose handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowDailyLevelsButton : MonoBehaviour
{
    public Text stars;
    public UIButtonHighlight highlight;
    public UIButtonHighlight otherHighlight;

    protected void Start()
    {
        SZ3Friends.onFriendsScoresRefreshed += OnStarsChanged;
    }

    protected void OnDestroy()
    {
        SZ3Friends.onFriendsScoresRefreshed -= OnStarsChanged;
    }

    protected void OnEnable()
    {
        OnStarsChanged();
        bool unlocked = false;
        for(int i = 0; i < DailyLevelManager.dailyLevels.Length; i++)
        {
            // Empty slots are skipped, and the first level still at zero stars ends the search,
            // since one is enough to light the highlights.
            if(DailyLevelManager.dailyLevels[i] == null)
            {
                continue;
            }
            if(DailyLevelManager.dailyLevels[i].stars == 0)
            {
                unlocked = true;
                break;
            }
        }
        highlight.highlighted = unlocked;
        otherHighlight.highlighted = unlocked;
    }

    protected void OnStarsChanged()
    {
        stars.text = "" + _TEMP_Progress.levelsDirectory.stars;
    }
}
