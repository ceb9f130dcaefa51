/*
 * Toggles one audio source on and off and stores the choice as 1 or 0 under a PlayerPrefs key,
 * defaulting to on. The button is labelled with localized text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMuteButton : MonoBehaviour {
	public Text buttonText;
	public AudioSource sound;
	
	public string prefsKey;
	public string languageKey;
	
	void Start() {
		bool music = PlayerPrefs.GetInt(prefsKey, 1) == 1;
		SetSound(music);
	}
	
	public void Click() {
		bool music = PlayerPrefs.GetInt(prefsKey, 1) == 1;
		music = !music;
		PlayerPrefs.SetInt(prefsKey, music ? 1 : 0);
		SetSound(music);
	}
	
	protected void SetSound(bool s) {
		buttonText.text = Language.Get(languageKey) + " : " + (s ? Language.Get("ON") : Language.Get("OFF"));
		sound.mute = !s;
	}
}
