using UnityEngine;

// A number that counts towards its target over about duration seconds, moving at least step a frame.
public class Counter
{
	public float count { get; set; }

	public int target
	{
		set
		{
			if (value == _target)
				return;

			_target = value;
			_speed = Mathf.Abs(_target - count) / _duration;
		}
	}

	protected float _duration;
	protected int _step;
	protected int _target;
	protected float _speed;

	public Counter(float duration, int step)
	{
		_duration = duration;
		_step = step;
	}

	// returns true when the count moved
	public bool Update()
	{
		if (count == _target)
			return false;

		count = Mathf.MoveTowards(count, _target, Mathf.Max(_speed * Time.deltaTime, _step));
		return true;
	}
}
