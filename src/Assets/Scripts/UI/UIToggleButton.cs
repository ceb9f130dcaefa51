/*
 * Adds a selected state to UIButton that starts at defaultSelected and flips on each click before
 * the base click handling runs.
 */
using UnityEngine;

public class UIToggleButton : UIButton
{
    public bool defaultSelected;
    protected bool _selected;
    public virtual bool selected
    {
        get{ return _selected; }
        set{ _selected = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Assigning through the virtual property lets subclasses update their visuals for the
        // starting state.
        selected = defaultSelected;
    }

    protected override void OnClick()
    {
        selected = !_selected;
        base.OnClick();
    }
}
