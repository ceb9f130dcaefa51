/*
 * On click, sends the named message to target; nothing happens while disabled or without a target.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageButton : UIButton {
	public GameObject target;
	public string message;
	
	protected override void OnClick() {
		base.OnClick();
		if(!_buttonEnabled) return;
		if(target == null) return;
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
