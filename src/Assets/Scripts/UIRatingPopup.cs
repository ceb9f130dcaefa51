/*
 * Holds references to three prompt screens for the rating flow and has no behaviour of its own.
 */
using UnityEngine;

public class UIRatingPopup : MonoBehaviour 
{	
	public TweenVisibleBase		bribePrompt;
	public TweenVisibleBase		emailPrompt;
	public TweenVisibleBase		reviewPrompt;
}
