/*
 * Fades a named float property on a set of materials toward 0 at a rate of 1 per duration seconds.
 * Update must run each frame, and SetValue jumps to a given value. With duration 2, a value of 1
 * reaches 0 after 2 seconds.
 */
using UnityEngine;

public class MaterialFader
{
    protected Material[]			_materials;
    protected string				_valueName;
    protected float					_duration;
    protected float					_value;

    public MaterialFader(Material[] mats, string valName, float duration)
    {
        _materials				= mats;
        _valueName				= valName;
        _duration				= duration;
    }

    public void Update()
    {
        _value					-= (1.0f / _duration) * Time.deltaTime;
        // Keeps the value within 0 to 1, so a value above 1 from SetValue is clamped on the next
        // Update.
        _value					= Mathf.Clamp(_value, 0.0f, 1.0f);

        UpdateValue();
    }

    public void SetValue(float val)
    {
        _value					= val;
        UpdateValue();
    }

    protected void UpdateValue()
    {
        for (int i = 0; i < _materials.Length; i++)
            _materials[i].SetFloat(_valueName, _value);
    }
}
