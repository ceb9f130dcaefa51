/*
 * Puts the given instructions into its Text field and then shows the container.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialText : TweenVisibleContainer
{
    public Text instructionsText;

    public void Show(string instructions)
    {
        instructionsText.text = instructions;
        Show();
    }
}
