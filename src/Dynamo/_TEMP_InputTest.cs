/*
 * Logs the selected UI object every frame, and whether pointer id -1 (the mouse) is over a UI
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class _TEMP_InputTest : MonoBehaviour
{
	public _TEMP_InputTest() {}
	private void Update()
	{
		var ev	= EventSystem.current;
		Debug.Log(ev.currentSelectedGameObject);
		Debug.Log(ev.IsPointerOverGameObject(-1));
	}
}
