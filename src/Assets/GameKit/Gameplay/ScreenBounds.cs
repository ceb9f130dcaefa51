/*
 * Builds a world-space play-area rectangle and two invisible side walls for one level, then frames
 * an orthographic camera on it. One constructor sizes everything from the spawn grid, and the
 * other from the level's physical play-area settings. When `_spawns` is null, every grid lookup
 * falls back to `_settings`. The FrameFiringPoint overloads turn a grid cell into a world point,
 * and FramePlayerPosition then slides both `bounds` and the walls so that the point sits near the
 * left edge. AnimateToFiringPoint tweens a transform to the same offset instead.
 */
using UnityEngine;
using static GoKitLite;

public class ScreenBounds
{
	public Bounds bounds;

	protected Transform _colliders;
	protected LevelSpawns _spawns;
	protected LevelBaseSettings _settings;
	protected TweenReference _animateFiringPointReference;

	/// <summary>
	/// The area is three move distances wide. With playerMoveDistance 4 and scale 2, it is 24 wide,
	/// so extents.x is 12. Each wall's centre sits at ±(12 + 1) = ±13, and a wall 2 thick spans
	/// 12..14, so its inner face lies exactly on the area edge.
	/// </summary>
	public ScreenBounds( LevelSpawns s, int playerMoveDistance, int layer )
	{
		_spawns = s;
		_settings = s.settings;

		bounds = new Bounds( Vector3.zero, new Vector3( playerMoveDistance * _spawns.scale * 3, _spawns.height * _spawns.scale, 1 ) );

		_colliders = new GameObject( "colliders" ).transform;
		// The kinematic Rigidbody lets the wall group be moved by setting its position without
		// physics acting on it.
		_colliders.gameObject.AddComponent<Rigidbody>().isKinematic = true;

		Transform left = new GameObject( "left" ).transform;
		Transform right = new GameObject( "right" ).transform;

		left.parent = _colliders;
		right.parent = _colliders;

		left.localPosition = new Vector3( ( -playerMoveDistance * 1.5f * _spawns.scale ) - ( _spawns.scale * 0.5f ), 0, 0 );
		right.localPosition = new Vector3( ( playerMoveDistance * 1.5f * _spawns.scale ) + ( _spawns.scale * 0.5f ), 0, 0 );

		left.gameObject.AddComponent<BoxCollider>().size = new Vector3( _spawns.scale, bounds.size.y, 5 );
		right.gameObject.AddComponent<BoxCollider>().size = new Vector3( _spawns.scale, bounds.size.y, 5 );

		left.gameObject.layer = layer;
		right.gameObject.layer = layer;
	}

	public ScreenBounds( LevelBaseSettings s, int layer )
	{
		// `_spawns` stays null here, which makes the framing methods use the settings grid.
		_settings = s;

		bounds = new Bounds( Vector3.zero, new Vector3( s.physicalPlayAreaWidth, s.physicalPlayAreaHeight, 1 ) );

		_colliders = new GameObject( "colliders" ).transform;
		_colliders.gameObject.AddComponent<Rigidbody>().isKinematic = true;

		Transform left = new GameObject( "left" ).transform;
		Transform right = new GameObject( "right" ).transform;

		left.parent = _colliders;
		right.parent = _colliders;

		// Half a wall's thickness past each edge, so the inner face lines up with bounds.min.x or
		// bounds.max.x.
		left.localPosition = new Vector3( bounds.min.x - ( s.scale * 0.5f ), 0, 0 );
		right.localPosition = new Vector3( bounds.max.x + ( s.scale * 0.5f ), 0, 0 );

		left.gameObject.AddComponent<BoxCollider>().size = new Vector3( s.scale, bounds.size.y, 5 );
		right.gameObject.AddComponent<BoxCollider>().size = new Vector3( s.scale, bounds.size.y, 5 );

		left.gameObject.layer = layer;
		right.gameObject.layer = layer;
	}

	public bool collidersActive
	{
		get { return _colliders.gameObject.activeSelf; }
		set { _colliders.gameObject.SetActive( value ); }
	}

	public bool animating
	{
		get { return _animateFiringPointReference.active; }
	}

	public void DestroyColliders()
	{
		Object.DestroyImmediate( _colliders.gameObject );
	}

	public void FrameCamera( int ind, Camera cam, Transform parent )
	{
		// This runs first so that `bounds.center` is updated before the parent is placed on it;
		// FramePlayerPosition always sets y to 0.
		FrameFiringPoint( ind );

		cam.farClipPlane = 70;

		parent.position = new Vector3( bounds.center.x, bounds.center.y, 0 );
		cam.transform.parent = parent;
		cam.transform.localPosition = new Vector3( 0, 0, 20 * -1 );
		// A screen wider than the play area fits the height. Otherwise it fits the width:
		// extents.x 12 at aspect 1.5 gives size 8.
		if ( cam.aspect > _settings.playAreaAspect )
		{
			cam.orthographicSize = bounds.extents.y;
		}
		else
		{
			cam.orthographicSize = bounds.extents.x / cam.aspect;
		}

		// Re-parenting makes the walls follow the camera rig.
		_colliders.parent = parent;
	}

	public void FrameFiringPoint( int ind )
	{
		Vector3 fp;
		if ( _spawns != null )
		{
			fp = GridUtils.PositionAtIndex( _spawns.width, _spawns.height, ind, _spawns.scale );
		}
		else
		{
			fp = GridUtils.PositionAtIndex( _settings.width, _settings.height, ind, _settings.scale );
		}
		FramePlayerPosition( fp );
	}

	public void FrameFiringPoint( GridPoint p )
	{
		Vector3 fp;
		if ( _spawns != null )
		{
			fp = GridUtils.PositionAtPoint( _spawns.width, _spawns.height, p, _spawns.scale );
		}
		else
		{
			fp = GridUtils.PositionAtPoint( _settings.width, _settings.height, p, _settings.scale );
		}
		FramePlayerPosition( fp );
	}

	public void FramePlayerPosition( Vector3 point )
	{
		Vector3 positionOffset;

		if ( _spawns != null )
		{
			// The centre is placed so that the left edge is 1.5 cells left of the point. For
			// example, point.x 3, extents.x 12 and scale 2 give centre 12, so the left edge is at
			// 0.
			positionOffset = new Vector3( point.x + ( bounds.extents.x - ( _spawns.scale * 1.5f ) ), 0, 0 );
		}
		else
		{
			positionOffset = new Vector3( point.x + ( bounds.extents.x - ( _settings.scale * 1.5f ) ), 0, 0 );
		}

		bounds.center = positionOffset;
		_colliders.position = positionOffset;
	}

	public void AnimateToFiringPoint( Transform t, int ind, float time, System.Func<float, float, float> easing, System.Action callback )
	{
		// Stops any running tween so that two tweens do not drive the same transform at once.
		_animateFiringPointReference.stop();

		// This always uses the `_settings` grid, and it leaves `bounds` unchanged; only the
		// transform moves.
		Vector3 fp = GridUtils.PositionAtIndex( _settings.width, _settings.height, ind, _settings.scale );
		fp = new Vector3( fp.x + ( bounds.extents.x - ( _settings.scale * 1.5f ) ), 0, 0 );

		_animateFiringPointReference = GoKitLite.instance.positionTo( t, time, fp, 0, easing ).setCompletionHandler( callback ).getReference();
	}
}
