/*
 * Keeps a sound on/off setting in PlayerPrefs and applies it by labelling the button and setting
 * the global AudioListener volume to 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISoundButton : MonoBehaviour
{
    public const string soundKey = "sound";

    public Text buttonText;

    private void Start()
    {
        // A missing key defaults to 1, so sound starts on; any stored value other than 1 reads as
        // off.
        bool sound = PlayerPrefs.GetInt(soundKey, 1) == 1;
        SetSound(sound);
    }

    public void Click()
    {
        bool sound = PlayerPrefs.GetInt(soundKey, 1) == 1;
        sound = !sound;
        PlayerPrefs.SetInt(soundKey, sound ? 1 : 0);
        SetSound(sound);
    }

    protected void SetSound(bool s)
    {
        buttonText.text = Language.Get("SOUND") + " : " + (s ? Language.Get("ON") : Language.Get("OFF"));
        AudioListener.volume = s ? 1 : 0;
    }
}
