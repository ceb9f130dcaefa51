/*
 * Plays the rampage effect. Rampage activates the object, shows the background, and starts the
 * animation, sound, camera shake and description. A coroutine then hides the description shortly
 * before duration ends and hides the background. When that hide completes, the object is
 * deactivated and the stored callback is called.
 */
using UnityEngine;
using System.Collections;

public class UIRampage : MonoBehaviour
{	
	public Animator							rampageAnimator;
	public GameObject						animatorParent;
	public float							duration;
	public TweenVisible						description;
	public TweenVisible						background;

	protected System.Action 				_onFinish;
	
	private void Awake()
	{
		animatorParent.SetActive(false);
	}
	
	public void Rampage(System.Action callback)
	{
		_onFinish = callback;
		animatorParent.SetActive(true);
		gameObject.SetActive(true);
		
		background.Show();
		
		DoRampage();
	}
	
	protected void DoRampage()
	{
		rampageAnimator.Play("UI_Rampage");
		
		SFXManager.PlaySound("rampage");
		
		CameraShake.Shake(new Vector2(4.0f, 4.0f), 0.5f, true);
		
		description.Show();
		
		StartCoroutine(DoWait());
	}
	
	protected System.Collections.IEnumerator DoWait()
	{
		// Example timeline with duration 2: the description hides at 1.75 s, the animator object
		// goes off at 1.95 s, and then the background starts hiding.
		yield return new WaitForSeconds(duration - 0.25f);
		
		description.Hide();
		
		yield return new WaitForSeconds(0.2f);
		
		animatorParent.SetActive(false);
		background.Hide(DoFinish);
	}
	
	protected void DoFinish()
	{
		gameObject.SetActive(false);
		
		// The field is cleared before the call, so a callback that starts another rampage keeps
		// its newly stored callback.
		var callback = _onFinish;
		_onFinish = null;
		if (callback != null)
		{
			callback();
		}
	}
}
