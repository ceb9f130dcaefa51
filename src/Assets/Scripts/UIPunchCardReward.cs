/*
 * Styles one reward slot on a punch card: slots before the card's progress get a stamp, the slot
 * equal to the progress is white, and the rest are grey. Example: progress 2 stamps slots 0 and 1
 * and whitens slot 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPunchCardReward : MonoBehaviour 
{
	public Image							outline;
	public Image							stamp;
	public Text								label;
	
	public void SetStatus(int rewardIndex, int cardProgress)
	{
		stamp.gameObject.SetActive(rewardIndex < cardProgress);
		
		Color color;
		if (rewardIndex == cardProgress)
		{
			color = Color.white;
		}
		else 
		{
			color = Color.grey;
		}
		
		outline.color = color;
		label.color = color;
	}
}
