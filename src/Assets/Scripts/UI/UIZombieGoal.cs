/*
 * Shows a goal's icon, in large or normal size, next to the amount the goal needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZombieGoal : MonoBehaviour
{
    public Text goalText;
    public Image image;

    public virtual void SetGoal(IGoal g, bool large = false)
    {
        image.sprite = large ? g.largeSprite : g.sprite;
        goalText.text = g.amountNeeded.ToString();
    }
}
