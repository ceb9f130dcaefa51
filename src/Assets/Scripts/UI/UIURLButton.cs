/*
 * Opens the configured URL through Application.OpenURL when the object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIURLButton : MonoBehaviour, IPointerClickHandler
{
    public string url;

    public void OnPointerClick(PointerEventData e)
    {
        Application.OpenURL(url);
    }
}
