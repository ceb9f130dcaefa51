/*
 * Shows one weapon's name, remaining shots, turn cooldown and availability on a button, and
 * reports clicks to its UIWeaponSelect. Create must run before use, since presses, clicks and
 * Refresh all read the weapon and parent it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponButton : UIButton
{
    public Text weaponName;
    public Text ammo;
    public Text cooldown;
    public GameObject enabledBg;
    public GameObject disabledBg;
    public GameObject selectedBg;

    public Weapon weapon{ get; protected set; }
    protected UIWeaponSelect _parent;

    public void Create(UIWeaponSelect p, Weapon w)
    {
        _parent = p;
        weapon = w;
        selectedBg.SetActive(false);
        Refresh();
        weaponName.text = w.weaponName.ToLower();
    }

    public void PassTurn()
    {
        weapon.PassTurn();
        Refresh();
    }

    public void Refresh()
    {
        // Counts at zero or below are hidden instead of shown as 0; a weapon with 3 shots and
        // cooldown 0 shows only the ammo label.
        if(weapon.shotsRemaining <= 0)
        {
            ammo.gameObject.SetActive(false);
        }
        else
        {
            ammo.gameObject.SetActive(true);
            ammo.text = weapon.shotsRemaining.ToString();
        }
        
        if(weapon.turnCooldown <= 0)
        {
            cooldown.gameObject.SetActive(false);
        }
        else
        {
            cooldown.gameObject.SetActive(true);
            cooldown.text = weapon.turnCooldown.ToString();
        }

        bool available = weapon.available;
        enabledBg.SetActive(available);
        disabledBg.SetActive(!available);
    }

    public void SetSelected(bool s)
    {
        selectedBg.SetActive(s);
    }

    protected override void OnPress(PressInfo p)
    {
        // An unavailable weapon or the already selected button swallows the press, so no press or
        // click handling runs for it.
        if(!weapon.available)
        {
            return;
        }
        if(_parent.selectedButton == this)
        {
            return;
        }
        base.OnPress(p);
    }

    protected override void OnClick()
    {
        if(!weapon.available)
        {
            return;
        }
        if(_parent.selectedButton == this)
        {
            return;
        }
        // Base click handling runs before the parent moves the selected background to this button.
        base.OnClick();
        _parent.SelectButton(this);
    }
}
