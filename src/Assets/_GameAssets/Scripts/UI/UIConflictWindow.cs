/*
 * A window that shows remote and local progress side by side and reports the player's pick through
 * a one-shot callback. It adds a background dim only if none was visible, and removes only a dim
 * it added.
 */
using System;
using UnityEngine;

public class UIConflictWindow : TweenVisible
{
	public UISZ3ProgressData remoteData;
	public UISZ3ProgressData localData;
	public TweenVisible backgroundDim;
	
	protected Action<bool> _onResolveConflict;
	protected bool _dimBackground;

	public void Show(SZ3ProgressData remote, SZ3ProgressData local, Action<bool> onResolve)
	{
		remoteData.SetData(remote);
		localData.SetData(local);

		_onResolveConflict = onResolve;
		_dimBackground = !backgroundDim.visible;

		if(_dimBackground)
			backgroundDim.Show();

		Show();
	}
	
	public void ChooseProgressData(UISZ3ProgressData data)
	{
		if (!visible)
			return;

		if(_dimBackground)
			backgroundDim.Hide();

		Hide(() =>
			 {
				 // The callback is cleared before it runs so it fires at most once; the bool is
				 // true when the local panel was chosen.
				 Action<bool> cb = _onResolveConflict;
				 _onResolveConflict = null;
				 
				 if(cb != null)
					 cb(data == localData);
				   
			 });
	}
}
