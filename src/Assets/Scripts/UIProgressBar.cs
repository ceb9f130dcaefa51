/*
 * Animates an Image's fill toward a target. currentValue is the target and fillValue is the
 * displayed value. Each Update call moves fillValue by fillRate per second until it reaches the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar 
{
	protected float									_currentValue;
	public float currentValue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			_currentValue = value;
		}
	}
	
	protected float									_fillValue;
	public float fillValue
	{
		get
		{
			return _fillValue;
		}
		set
		{
			_fillValue = value;
		}
	}
	
	public bool 									empty
	{
		get
		{
			return _fillValue <= 0.0f;
		}
	}
	
	public bool 									full
	{
		get
		{
			return _fillValue >= 1.0f;
		}
	}
	
	protected Image									_image;
	protected float 								_fillRate;
	
	public UIProgressBar(Image i, float rate)
	{
		_image = i;
		_fillRate = rate;
	}
		
	/// <summary>
	/// Returns false once the target is reached, so callers can stop calling it. Example: from 0.2
	/// toward 0.5 at rate 1 with 0.1 s frames, fill goes to about 0.3, then 0.4, and is then
	/// snapped to 0.5 by the overshoot check; the next call returns false.
	/// </summary>
	public bool Update()
	{
		if (_fillValue == _currentValue)
		{
			return false;
		}	
			
		if (_currentValue > _fillValue)
		{
			_fillValue += _fillRate * Time.deltaTime;
			
			if (_fillValue > _currentValue)
			{
				_fillValue = _currentValue;
			}
		}
		else
		{
			_fillValue -= _fillRate * Time.deltaTime;
			
			if (_fillValue < _currentValue)
			{
				_fillValue = _currentValue;
			}
		}
				
		// fillValue itself may lie outside 0..1, which empty and full test; only the drawn amount
		// is clamped.
		float imageFill = Mathf.Clamp(_fillValue, 0.0f, 1.0f);
		_image.fillAmount = imageFill; 
		
		return true;
	}
}
