/*
 * Switches the game language to this button's code when clicked, then reloads the "menu" scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UILanguageButton : MonoBehaviour, IPointerClickHandler {
    public string languageCode;

    public void OnPointerClick(PointerEventData eventData) {
        Language.SwitchLanguage(languageCode);
        // Reloading the scene rebuilds the menu in the new language.
        Application.LoadLevel("menu");
    }

}
