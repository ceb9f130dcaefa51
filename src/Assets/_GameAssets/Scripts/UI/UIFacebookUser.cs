/*
 * Shows a Facebook user's image and first name, redrawing on that user's refresh event; a null
 * user clears both.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFacebookUser : MonoBehaviour
{
	public Image userImage;
	public Text userName;

	protected SZ3FacebookUser _user;

	public SZ3FacebookUser user
	{
		get { return _user; }
		set
		{
			if(_user == value)
				return;

			// The handler moves from the old user to the new one, so only the shown user triggers
			// redraws.
			if(_user != null)
				_user.onRefresh -= Refresh;

			_user = value;

			if(_user != null)
				_user.onRefresh += Refresh;
			
			Refresh();
		}
	}

	void OnDestroy()
	{
		if(_user != null)
			_user.onRefresh -= Refresh;
	}

	protected void Refresh()
	{
		if (_user == null)
		{
			userImage.sprite = null;
			userName.text = string.Empty;
			return;
		}
		
		userImage.sprite = _user.image;
		userName.text = _user.firstName;
	}
}
