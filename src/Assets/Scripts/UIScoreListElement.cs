/*
 * One score row. It shows the user's image and a one-based rank before their first name. Inside a
 * UIScoreList it also shows the level score times 1000, rounded, for example 0.8764 shows 876.
 * Elsewhere the score text is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreListElement : UIListElement<SZ3UserInfo> 
{	
	public Image							userImage;

	public Text								userName;
	public Text								score;
	
	public override void Refresh()
	{
		base.Refresh();
		
		userImage.sprite = _list.items[_index].image;
		userName.text = (_index + 1) + ". " + _list.items[_index].firstName;
		
		UIScoreList scoreList = _list as UIScoreList;
		if (scoreList)
		{
			score.text = Mathf.Round(_list.items[_index][scoreList.level] * 1000.0f).ToString();
		}
		else
		{
			score.gameObject.SetActive(false);
		}
	}
}
