/*
 * Area powerup aimed at a point on the z = 0 plane. Initialize spawns an indicator parked at
 * (1000,1000,1000). Select resets the touch and builds the plane, so it must run before aiming can
 * hit anything. During a touch the indicator follows the finger. On release it is parked again,
 * and if firing is allowed an explosion of the set radius is created there before Use.
 */
using UnityEngine;

public class SelectablePowerupExplosive : SelectablePowerup
{
	public float radius;
	public Transform indicatorPrefab;
	
	protected bool _touched;
	protected Plane _raycastPlane;
	protected Transform _indicator;
	
	public override void Initialize(LevelManager m, UIPowerupInGameManager pm, CollectableCurrencyItem c)
	{
		base.Initialize(m, pm, c);
		
		_indicator = Instantiate(indicatorPrefab);
		_indicator.position = new Vector3(1000, 1000, 1000);
	}
	
	public override void UpdatePowerup(bool allowAiming, bool allowFiring)
	{
		// Unlike the zombie-targeting powerups, this one stops tracking entirely when aiming is
		// disabled.
		if (!allowAiming ||
			!InputManager.inputs[0].uncaught)
		{
			return;
		}
		
		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN)
		{
			_touched = true;
		}
		
		if (InputManager.inputs[0].inputPhase == InputPhase.NONE || !_touched)
		{
			return;
		}
		
		Ray ray = InputManager.inputs[0].cameraRay;
		float enter;
		
		// Plane.Raycast returns false for rays parallel to the plane or meeting it behind their
		// origin. Such frames leave the indicator where it was.
		if (!_raycastPlane.Raycast(ray, out enter))
		{
			return;
		}
		
		Vector3 hit = ray.GetPoint(enter);
		_indicator.position = hit;
		
		if (InputManager.inputs[0].inputPhase == InputPhase.ENDED)
		{
			_touched = false;
			_indicator.position = new Vector3(1000, 1000, 1000);
			
			if (!allowFiring)
			{
				return;
			}

			Explosion.CreateExplosion(hit, radius, 10, null, null);
			Use();
		}
	}
	
	public override void Select()
	{
		base.Select();
		
		_touched = false;
		// A plane through the origin with normal Vector3.back is the z = 0 plane.
		_raycastPlane = new Plane(Vector3.back, Vector3.zero);
	}
}
