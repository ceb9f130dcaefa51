/*
 * Switches a target Image between an on sprite and an off sprite from a single boolean.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteSwap : MonoBehaviour
{
    public Image toggleImage;
    public Sprite onSprite;
    public Sprite offSprite;

    public void SwapSprite(bool on)
    {
        toggleImage.sprite = on ? onSprite : offSprite;
    }
}
