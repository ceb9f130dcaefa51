/*
 * Restores the saved language on Awake, falling back to a fixed default code when none is stored.
 * The current language is saved to PlayerPrefs when the app pauses and when it quits.
 */
using UnityEngine;

public class UILanguageSelector : MonoBehaviour {
    void Awake() {
        LanguageCode code = (LanguageCode)PlayerPrefs.GetInt("selectedLanguage", 44);
        Language.SwitchLanguage(code);
    }

    void OnApplicationPause(bool paused) {
        // Saves only when the app pauses, not when it resumes.
        if (!paused) {
            return;
        }
        PlayerPrefs.SetInt("selectedLanguage", (int)Language.CurrentLanguage());
    }

    void OnApplicationQuit() {
        PlayerPrefs.SetInt("selectedLanguage", (int)Language.CurrentLanguage());
    }
}
