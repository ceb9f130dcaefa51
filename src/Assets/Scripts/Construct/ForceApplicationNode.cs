/*
 * Pushes every Rigidbody currently touching it, tracking bodies through both trigger and collision
 * enter and exit events. Without applyConstantForce, each activation gives one impulse to the
 * tracked bodies. With it, each activation toggles a continuous force that is applied every
 * physics step.
 */
using System.Collections.Generic;
using UnityEngine;


public class ForceApplicationNode : ConstructNode
{
	public Vector3 force;
	public bool applyConstantForce;
	
	
	protected bool _activated;
	
	protected List<Rigidbody> _attachedItems;
	
	
	protected override void Awake()
	{
		base.Awake();
		
		_attachedItems = new List<Rigidbody>(10);
	}
	
	
	protected override void OnActivated()
	{
		if(applyConstantForce == false)
		{
			ForceImpulse();
		}
		else
		{
			// In constant mode the first activation starts the push and the next one stops it.
			_activated = !_activated;
		}
		
		base.OnActivated();
	}
	
	
	private void OnTriggerEnter(Collider c)
	{
		Rigidbody r = c.GetComponent<Rigidbody>();
		
		if(!r)
		{
			return;
		}
		
		// The Contains check keeps each body listed once, so each body receives the force once per
		// application.
		if(_attachedItems.Contains(r) == false)
		{
			_attachedItems.Add(r);
		}
	}
	
	
	private void OnTriggerExit(Collider c)
	{
		Rigidbody r = c.GetComponent<Rigidbody>();
		
		if(!r)
		{
			return;
		}
		
		_attachedItems.Remove(r);
	}
	
	
	private void OnCollisionEnter(Collision c)
	{
		Rigidbody r = c.rigidbody;
		
		if(!r)
		{
			return;
		}
		
		if(_attachedItems.Contains(r) == false)
		{
			_attachedItems.Add(r);
		}
	}
	
	
	private void OnCollisionExit(Collision c)
	{
		Rigidbody r = c.rigidbody;
		
		if(!r)
		{
			return;
		}
		
		_attachedItems.Remove(r);
	}
	
	
	private void FixedUpdate()
	{
		if(applyConstantForce == false || _activated == false)
		{
			return;
		}
		
		for(int i = 0; i < _attachedItems.Count; i++)
		{
			_attachedItems[i].AddForce(force, ForceMode.Force);
		}
	}
	
	
	protected void ForceImpulse()
	{
		for(int i = 0; i < _attachedItems.Count; i++)
		{
			_attachedItems[i].AddForce(force, ForceMode.Impulse);
		}
	}
}
