/*
 * Formats a DateTime or TimeSpan into a prefixed, zero-padded, colon-separated string, with fields
 * from seconds up to the chosen precision. One StringBuilder is reused, and the text is rebuilt
 * only when the seconds value changes.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIDateTime : MonoBehaviour
{
	public Text time;
	public UIDateTimePrecision precision;
	
	protected StringBuilder _builder;
	protected int _previousSeconds;
	protected string _prefix;

	private void Awake()
	{
		_builder = new StringBuilder(8);
	}

	public void UpdateTime(DateTime dt)
	{
		// Only the seconds are compared, so a new prefix or a change in other fields with equal
		// seconds waits for the next second.
		if (dt.Second == _previousSeconds)
			return;

		_previousSeconds = dt.Second;
		
		_builder.Length = 0;

		if(!string.IsNullOrEmpty(_prefix))
			_builder.Append(_prefix);

		// Precision is compared as ordered enum values; e.g. Hours turns a span of 5h 3m 9s into
		// 05:03:09.
		if (precision >= UIDateTimePrecision.Days)
		{
			AddTime(dt.Day);
			_builder.Append(':');
		}

		if(precision >= UIDateTimePrecision.Hours)
		{
			AddTime(dt.Hour);
			_builder.Append(':');
		}

		if(precision >= UIDateTimePrecision.Minutes)
		{
			AddTime(dt.Minute);
			_builder.Append(':');
		}
		
		AddTime(dt.Second);
		
		time.text = _builder.ToString();
	}

	public void UpdateTime(TimeSpan ts)
	{
		if (ts.Seconds == _previousSeconds)
			return;

		_previousSeconds = ts.Seconds;
		
		_builder.Length = 0;
		
		if(!string.IsNullOrEmpty(_prefix))
			_builder.Append(_prefix);
		
		if (precision >= UIDateTimePrecision.Days)
		{
			// ts.Days is the whole day count, so a value above 99 prints in full.
			AddTime(ts.Days);
			_builder.Append(':');
		}
		
		if(precision >= UIDateTimePrecision.Hours)
		{
			AddTime(ts.Hours);
			_builder.Append(':');
		}
		
		if(precision >= UIDateTimePrecision.Minutes)
		{
			AddTime(ts.Minutes);
			_builder.Append(':');
		}
		
		AddTime(ts.Seconds);
		
		time.text = _builder.ToString();
	}

	public void SetPrefix(string p)
	{
		_prefix = p;
	}

	public void SetText(string text)
	{
		time.text = text;
	}

	protected void AddTime(int t)
	{
		// A negative value gets the pad and then 0, e.g. -3 prints as 00.
		if (t < 10)
			_builder.Append('0');

		_builder.Append(Mathf.Max(t, 0));
	}
}
