/*
 * Shows a goal's progress as count over amount needed, such as 3/5, and swaps the text for a
 * complete icon once the goal is complete.
 */
using UnityEngine;

public class UIZombieGoalCompletion : UIZombieGoal
{
    public GameObject completeIcon;

    public override void SetGoal(IGoal g, bool large = false)
    {
        bool complete = g.complete;
        completeIcon.SetActive(complete);
        goalText.gameObject.SetActive(!complete);

        image.sprite = large ? g.largeSprite : g.sprite;
        goalText.text = g.count + "/" + g.amountNeeded;
    }
}
