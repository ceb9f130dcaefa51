/*
 * Map marker that shows a friend's picture from their user info.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapFriend : MonoBehaviour {
	public Image userImage;
	
	public void Initialize(SZ3UserInfo user) {
		userImage.sprite = user.image;
	}
}
