/*
 * One row of the request list, showing a request's sender and message. Accept and Delete act on
 * the request at this row's index in the parent list's items. Initialize refreshes at once, so the
 * row shows data as soon as it is bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRequestListElement : UIListElement<SZ3FacebookRequest> 
{		
	public UIFacebookUser sender;
	
	public Text message;
	
	public void Accept()
	{
		_list.items[_index].Accept();
	}
	
	public void Delete()
	{
		_list.items[_index].Delete();
	}
	
	public override void Initialize(UIList<SZ3FacebookRequest> parent, int listIndex)
	{
		base.Initialize(parent, listIndex);
	
		Refresh();
	}
	
	public override void Refresh()
	{
		base.Refresh();
		
		sender.user = _list.items[_index].sender;
		message.text = _list.items[_index].message;
	}
}
