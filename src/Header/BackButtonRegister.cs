/*
 * Keeps one persistent instance that polls Escape every frame. Listeners form a stack: registering
 * again moves a listener to the top, and unregistering lets the one below take over. Only the
 * topmost listener that is still alive is called.
 */
using System.Collections.Generic;
using UnityEngine;

// Hands the device's back key (Escape on Android) to the newest registered listener.
public class BackButtonRegister : MonoBehaviour
{
	public static BackButtonRegister instance { get; protected set; }
	public static bool created { get; protected set; }
	
	protected List<IBackButtonListener> _listeners = new List<IBackButtonListener>();
	
	private void Awake()
	{
		// A second copy destroys its own object, so the first instance stays the only one across
		// scene loads.
		if( instance ) { Destroy(gameObject); return; }
		instance = this;
		created = true;
		DontDestroyOnLoad(gameObject);
	}
	
	private void Update()
	{
		if( Input.GetKeyDown(KeyCode.Escape) ) { OnBackButtonClicked(); }
	}
	
	public void RegisterListener(IBackButtonListener listener)
	{
		_listeners.Remove(listener);
		_listeners.Add(listener);
	}
	
	public void UnRegisterListener(IBackButtonListener listener)
	{
		_listeners.Remove(listener);
	}
	
	public void OnBackButtonClicked()
	{
		// Drops listeners that are destroyed Unity objects, which compare as false. Plain C#
		// listeners are always kept.
		_listeners.RemoveAll(l => l is Object o && !o);
		if( _listeners.Count == 0 ) { return; }
		_listeners[_listeners.Count - 1].OnBackButtonClicked();
	}
}
