/*
 * List of pending Facebook requests, bound to SZ3Facebook's request collection at Start. It
 * refreshes when requests or friends refresh, and its handlers are removed in OnDestroy.
 */
using UnityEngine;

public class UIRequestList : UIList<SZ3FacebookRequest>
{		
	private void Start()
	{
		Initialize(SZ3Facebook.facebookRequests);
	
		SZ3Facebook.onRequestsRefreshed += Refresh;
		SZ3Facebook.onFriendsRefreshed += Refresh;
	}
	
	private void OnDestroy()
	{
		SZ3Facebook.onRequestsRefreshed -= Refresh;
		SZ3Facebook.onFriendsRefreshed -= Refresh;
	}
	
	public void AcceptAll()
	{
		SZ3Facebook.AcceptAllRequests();
	}
}
