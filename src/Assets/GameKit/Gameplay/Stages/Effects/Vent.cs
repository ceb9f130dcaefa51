/*
 * Drives a steam vent that pushes rigidbodies upward and can be rewound one turn. A hit opens a
 * closed vent once, giving bodies touching it a single upward impulse. While open, each
 * FixedUpdate pushes bodies in the trigger volume, which a VentCollision reports. OnPlay must run
 * before the list-using methods, because it creates the tracking lists. StartTurn snapshots the
 * open state and both lists, and Rewind restores them.
 */
using UnityEngine;
using System.IO;

using System.Collections.Generic;

public class Vent : RewindableSaveableObject
{
	[Header( "Auto Activate" )]
	public bool autoActivate = false;

	[Space(10)]
	[Header( "Power Settings" )]
	public float immediateForce;
	public float ventForce;

	[Space(10)]
	[Header( "Display Settings" )]
	public GameObject closed;
	public GameObject open;

	[Header( "Particle Systems" )]
	[Space(10)]
	public ParticleSystem explosionParticle;
	public ParticleSystem steamParticle;

	[Header( "Sound" )]
	public SoundCollection sounds;

	protected bool _activated = false;
	protected Transform _transform;
	protected GRList<Rigidbody> _triggerItems;
	protected GRList<Rigidbody> _collidedItems;

	protected GRList<Rigidbody> _lastTurnTriggerItems;
	protected GRList<Rigidbody> _lastTurnCollidedItems;
	protected bool _activatedLastTurn;

	public override bool destroyed
	{
		// Unity's overloaded equality makes this true once the object is destroyed.
		get { return gameObject == null; }
	}

	private void Awake()
	{
		_transform = transform;
	}

	private void FixedUpdate()
	{
		if ( !_activated ) return;

		var v = _transform.up;
		v *= ventForce;
		// Destroyed bodies test false and are removed in place. The index advances only past kept
		// entries, so no item is skipped.
		for ( int i = 0; i < _triggerItems.Count; )
		{
			if ( _triggerItems[i] )
			{
				_triggerItems[i].AddForce( v, ForceMode.Force );
				++i;
			}
			else
			{
				_triggerItems.RemoveAt( i );
			}
		}
	}

	private void OnCollisionEnter( Collision c )
	{
		var rb = c.rigidbody;
		if ( !rb ) return;

		// The Contains check stops one body from being listed twice.
		if ( !_collidedItems.Contains( rb ) )
		{
			_collidedItems.Add( rb );
		}
	}

	private void OnCollisionExit( Collision c )
	{
		var rb = c.rigidbody;
		if ( !rb ) return;

		_collidedItems.Remove( rb );
	}

	public override void SerializeData( BinaryWriter writer )
	{
		base.SerializeData( writer );
		writer.Write( autoActivate );
		writer.Write( immediateForce );
		writer.Write( ventForce );
	}

	public override void DeserializeData( BinaryReader reader, byte version )
	{
		base.DeserializeData( reader, version );
		
		autoActivate = reader.ReadBoolean();

		// Consumes the two force floats written by SerializeData without assigning them, so the
		// stream stays aligned and the current force values stay as they are.
		reader.ReadSingle();
		reader.ReadSingle();
	}

	public override void OnPlay()
	{
		base.OnPlay();

		_activated = autoActivate;
		closed.SetActive( !_activated );
		open.SetActive( _activated );
		
		_triggerItems = new GRList<Rigidbody>( 20 );
		_collidedItems = new GRList<Rigidbody>( 20 );
		
		_lastTurnTriggerItems = new GRList<Rigidbody>( 20 );
		_lastTurnCollidedItems = new GRList<Rigidbody>( 20 );

		if ( _activated ) { steamParticle.Play(); }
	}

	public override void StartTurn()
	{
		_activatedLastTurn = _activated;
		_lastTurnTriggerItems.Clear();
		_lastTurnCollidedItems.Clear();

		for ( int i = 0; i < _triggerItems.Count; ++i ) _lastTurnTriggerItems.Add( _triggerItems[i] );
		for ( int i = 0; i < _collidedItems.Count; ++i ) _lastTurnCollidedItems.Add( _collidedItems[i] );
	}

	public override void Rewind()
	{
		_triggerItems.Clear();
		_collidedItems.Clear();

		// The lists are restored even when the open state did not change.
		for ( int i = 0; i < _lastTurnTriggerItems.Count; ++i ) _triggerItems.Add( _lastTurnTriggerItems[i] );
		for ( int i = 0; i < _lastTurnCollidedItems.Count; ++i ) _collidedItems.Add( _lastTurnCollidedItems[i] );

		// Displays and particles are touched only when the state actually changed.
		if ( _activatedLastTurn == _activated ) return;

		_activated = _activatedLastTurn;
		closed.SetActive( !_activated );
		open.SetActive( _activated );
		if ( _activated ) steamParticle.Play();
		else steamParticle.Stop();

	}

	public void Hit( BulletHitInfo info )
	{
		// An open vent ignores hits, so the impulse fires once per opening.
		if ( _activated ) return;

		_activated = true;
		closed.SetActive( false );
		open.SetActive( true );

		var v = _transform.up;
		v *= immediateForce;
		for ( int i = 0; i < _collidedItems.Count; )
		{
			if ( _collidedItems[i] )
			{
				_collidedItems[i].AddForce( v, ForceMode.Impulse );
				++i;
			}
			else
			{
				_collidedItems.RemoveAt( i );
			}
		}

		explosionParticle.Play();
		steamParticle.Play();
	}

	public void AddTriggerCollider( Collider c )
	{
		var rb = c.GetComponent<Rigidbody>();
		if ( !rb ) return;

		if ( !_triggerItems.Contains( rb ) )
		{
			_triggerItems.Add( rb );
		}
	}

	public void RemoveTriggerCollider( Collider c )
	{
		var rb = c.GetComponent<Rigidbody>();
		if ( !rb ) return;

		_triggerItems.Remove( rb );
	}
}
