/*
 * Spawns a box flame when activated, then chains to the attached nodes. Only with a negative
 * duration does it track the flame per turn, and Rewind then frees a flame created since
 * StartTurn.
 */
using UnityEngine;

public class BoxFireNode : ConstructNode
{
	
	public Vector3 firePosition;
	public Vector3 size;
	
	public float duration = 2.0f;
	
	
	protected FlameBox _flame;
	protected FlameBox _flameLastTurn;
	
	
	public override void StartTurn()
	{
		base.StartTurn();
		
		if(duration >= 0)
		{
			return;
		}
		
		
		_flameLastTurn = _flame;
	}
	
	
	public override void Rewind()
	{
		base.Rewind();
		
		if(duration >= 0)
		{
			return;
		}
		
		if(_flameLastTurn != null || _flame == null)
		{
			return;
		}
		
		_flame.Free();
	}
	
	
	protected override void OnActivated()
	{
		_flame = Flame.CreateBoxFlame(transform, firePosition, size, duration, true);
		
		base.OnActivated();
	}
}
