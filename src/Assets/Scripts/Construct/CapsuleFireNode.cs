/*
 * Spawns a capsule flame of the given radius and height when activated, then chains to the
 * attached nodes. Only with a negative duration does it track the flame per turn, so that Rewind
 * can free one created since StartTurn.
 */
using UnityEngine;

public class CapsuleFireNode : ConstructNode
{
	public Vector3 firePosition;
	public float height;
	
	public float radius = 6.0f;
	public float duration = 2.0f;
	
	
	protected FlameCapsule _flame;
	protected FlameCapsule _flameLastTurn;
	
	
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
		_flame = Flame.CreateCapsuleFlame(transform, firePosition, radius, height, duration);
		
		base.OnActivated();
	}
}
