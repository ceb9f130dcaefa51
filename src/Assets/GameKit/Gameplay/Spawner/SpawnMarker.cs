/*
 * Spawns one zombie through an animated door. It records the zombie, plays a sound, and swings the
 * door open with a bounce. When the open tween finishes, it starts the zombie's spawn animation,
 * then closes the door two seconds later. A second call before the door opens replaces the stored
 * zombie.
 */
using UnityEngine;
using System.Collections;

public class SpawnMarker : MonoBehaviour 
{
	public Transform door;
	public SoundCollection sounds;

	protected Zombie _zombie;

	public void SpawnZombie( Zombie z )
	{
		_zombie = z;
		_zombie.SetInSpawn();

		sounds.PlaySound( "spawn_zombie" );

		GoKitLite.instance.localRotationTo( door, 0.3f, new Vector3( 0, -90, 0 ), 0, GoKitLiteEasing.Bounce.EaseOut ).setCompletionHandler( OnDoorOpen );
	}

	protected void OnDoorOpen( Transform t )
	{
		_zombie.PlaySpawn();
		// The reference is cleared so that the marker does not keep the zombie once it has
		// spawned.
		_zombie = null;

		StartCoroutine( DelayedDoorClose() );
	}

	protected IEnumerator DelayedDoorClose()
	{
		yield return new WaitForSeconds( 2 );

		sounds.PlaySound( "finish_spawn_zombie" );
		GoKitLite.instance.localRotationTo( door, 0.3f, new Vector3( 0, 0, 0 ), 0, GoKitLiteEasing.Bounce.EaseOut );
	}
}
