/*
 * Opens the achievements view through SZ3Achievements.ShowAchievements when this object receives
 * an EventSystem click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAchievementsButton : MonoBehaviour, IPointerClickHandler
{
	public UIAchievementsButton() {}
	
	private void Start()
	{
	}
	
	#region IPointerClickHandler implementation
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		SZ3Achievements.ShowAchievements();
	}
	#endregion
}
