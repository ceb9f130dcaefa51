/*
 * Crate shortcut button that turns itself off as soon as no loot crate is current. A click opens
 * the persistent crate popup for the current crate with its background and no callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UILootCrateButton : MonoBehaviour, IPointerClickHandler
{
    protected void Update()
    {
        if(LootCrateManager.currentCrate == null)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        UIPersistentElements.instance.cratePopup.Show(LootCrateManager.currentCrate, null, null, true);
    }
}
