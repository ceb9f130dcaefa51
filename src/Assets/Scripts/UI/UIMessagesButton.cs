/*
 * Keeps a messages button's badge, count text and highlight in step with the number of pending
 * requests. It refreshes on start and whenever the requests are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessagesButton : MonoBehaviour {
	public GameObject badge;
	public Text count;
	public UIButtonHighlight highlight;
	
	void Start() {
		RefreshCount();
		SZ3Facebook.onRequestsRefreshed += RefreshCount;
	}
	
	void OnDestroy() {
		SZ3Facebook.onRequestsRefreshed -= RefreshCount;
	}
	
	protected void RefreshCount() {
		if(SZ3Facebook.facebookRequests == null) return;
		badge.SetActive(SZ3Facebook.facebookRequests.Count > 0);
		count.text = SZ3Facebook.facebookRequests.Count.ToString();
		highlight.highlighted = SZ3Facebook.facebookRequests.Count > 0;
	}
}
