/*
 * Radio icon button that carries a rating string set in the inspector. Nothing in this class reads
 * the string.
 */
using UnityEngine;

public class UIRatingButton : UIRadioButtonIcon
{
	public string					rating;
}
