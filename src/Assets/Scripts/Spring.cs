/*
 * Moves val toward _equilibrium with a force that is rebuilt each Update. That force combines the
 * pull toward equilibrium, the previous force scaled by _elasticity, and any force queued through
 * AddForce.
 */
using UnityEngine;

/// <summary>
/// Simple and efficient springs
/// </summary>
public class Spring
{
    public float val;
    protected float _force;
    protected float _strength;
    protected float _elasticity;
    protected float _equilibrium;
    protected float _minValue;
    protected float _maxValue;
    protected float _addedForce;

    public Spring(float str, float els, float equ, float minVal = 0, float maxVal = 0)
    {
        _strength = str;
        _elasticity = els;
        _equilibrium = equ;
        _minValue = minVal;
        _maxValue = maxVal;
    }

    public void Update()
    {
        float dif = _equilibrium - val;
        // Example: with strength 2, elasticity 0.9, equilibrium 1, and val and force both 0, the
        // force becomes 2, and a 0.1 s frame moves val to 0.2.
        _force = _strength * dif + _force * _elasticity + _addedForce;
        val += _force * Time.deltaTime;
        // Equal bounds, including the default 0 and 0, switch clamping off.
        if (_minValue != _maxValue)
        {
            val = Mathf.Clamp(val, _minValue, _maxValue);
        }
        _addedForce = 0;
    }

    public void AddForce(float force)
    {
        // This replaces any force queued earlier in the same frame rather than adding to it. The
        // next Update uses it once and clears it.
        _addedForce = force;
    }
}
