using UnityEngine;

public struct BulletHitInfo
{
  public Bullet bullet;
  public Vector3 point;
  public Vector3 force;

  public BulletHitInfo(Bullet b, Vector3 p, Vector3 f)
  {
    bullet = b;
    point = p;
    force = f;
  }
}

/// <summary>
/// Moved by bulletMoveSettings each frame. It raycasts its last step for zombies and for objects
/// that receive Hit.
/// </summary>
public class Bullet : BulletBase
{
  public BulletMoveSettings bulletMoveSettings;  // The settings to use when moving the bullet
  public Transform trail;                        // Bullet's trail
  public BulletNode[] fireNodes;                 // Any nodes that are activated when the bullet is fired 
  public BulletNode[] zombieNodes;               // Any nodes that are activated when the bullet hits a zombie
  public BulletNode[] collisionNodes;            // Nodes activated when bullet ricochets once
  public LayerMask activateLayers;               // The layers that will receive the Hit function call when the bullet hits them
  public float zombiePhysicsMultiplier = 0.5f;   // Amount of force to apply to the object when the bullet hits a zombie
  public float physicsMultiplier = 0.6f;         // The amount of force to apply to the object when the bullet hits it
  public float trailDestroyDelay = 2.0f;         // Adjustment time to destroy trail after bullet is destroyed

  protected bool _offPath;                       // Set to true when the bullet is no longer on the path
  protected Vector3 _velocity;                   // Velocity the bullet was fired at
  protected float _flightTime;                   // Current time the bullet's been in the air
  protected Bounds _levelBounds;                 // Level bounds
  protected BulletPathDrawer _pathDrawer;        // Bullet path to fallow

  public bool offPath
  {
    get { return _offPath; }
  }

  public Bounds levelBounds
  {
    get { return _levelBounds; }
  }

  private void Awake()
  {
    _transform = transform;
  }

  private void OnDestroy()
  {
  }

  // Fires the bullet through the level.
  public void Fire(Vector3 position, Vector3 dir, Bounds bounds, BulletPathDrawer d)
  {
    // Registered in the shared active list until Finish removes it. BulletBase.Initialize must
    // have run.
    BulletBase.AddBullet(this);
    _pathDrawer = d;

    // The bullet is off the path immediately since it's not drawing one.
    if (_pathDrawer == null)
    {
      _offPath = true;
    }

    _velocity = bulletMoveSettings.FireBullet(_transform, position, dir);
    _levelBounds = bounds;

    // Activate nodes
    for (int i = 0; i < fireNodes.Length; i++)
    {
      fireNodes[i].Activate(this, _velocity);
    }
  }

  private void Update()
  {
    // No movement while the game is paused.
    if (Time.timeScale == 0.0f)
    {
      return;
    }

    MoveBullet();

    // Destroy the bullet if it goes outside of the level bounds
    if (!_levelBounds.Contains(_transform.position))
    {
      Finish();
      return;
    }
  }

  /// <summary>
  /// Move the bullet normally. Cast the bullet along it's path to search for
  /// any colliders.  If there is a collider, then call the collider's Hit function
  /// and pass the the bullet and hit position and velocity in a BulletHitInfo struct.
  /// If the rigidbody of the collider is a non-kinematic rigidbody, apply force to it.
  /// </summary>
  protected void MoveBullet()
  {
    Vector3 prevPosition = _transform.position;

    // Move the bullet
    RaycastHit hit;
    // Kept because MoveBullet may change _velocity on a ricochet. Nodes, forces and Hit all use
    // the pre-bounce velocity.
    Vector3 prevVelocity = _velocity;
    if (bulletMoveSettings.MoveBullet(_transform, _pathDrawer, ref _velocity, ref _flightTime, ref _offPath, out hit))
    {
      // Activate collision nodes
      for (int i = 0; i < collisionNodes.Length; i++)
      {
        collisionNodes[i].Activate(this, prevVelocity, hit);
      }

      // Apply force to hit object
      if (hit.rigidbody && !hit.rigidbody.isKinematic && physicsMultiplier > 0.0f)
      {
        hit.rigidbody.AddForceAtPosition(prevVelocity * physicsMultiplier, hit.point, ForceMode.Impulse);
      }
      else if (Vector3.SqrMagnitude(prevVelocity) > Mathf.Pow(10.0f, 2.0f))
      {
        SFXManager.PlaySound("bullet_bounce");
      }

      // Add forces to the camera
      if (Vector3.SqrMagnitude(prevVelocity) > Mathf.Pow(10.0f, 2.0f))
      {
        CameraSpring.AddForce(prevVelocity.normalized * 10.0f);
        BulletSparks.CreateSparks(_transform.position);
      }
    }

    // Check for collisions with zombies
    var ray = new Ray(prevPosition, (_transform.position - prevPosition).normalized);
    float dist = Vector3.Distance(prevPosition, _transform.position) + 0.005f;
    // Layer 8 only.
    if (Physics.Raycast(ray, out hit, dist, 1 << 8))
    {
      for (int i = 0; i < zombieNodes.Length; i++)
      {
        zombieNodes[i].Activate(this, prevVelocity * zombiePhysicsMultiplier, hit);
      }
    }

    // Check for a collision
    if (!Physics.Raycast(ray, out hit, dist, activateLayers.value))
    {
      return;
    }

    var info = new BulletHitInfo(this, hit.point, prevVelocity);
    hit.collider.gameObject.SendMessage("Hit", info, SendMessageOptions.DontRequireReceiver);
  }

  // Stop the bullet
  public void Finish()
  {
    BulletBase.RemoveBullet(this);
    // The trail is detached so it lingers for trailDestroyDelay after the bullet is gone.
    trail.parent = null;
    Destroy(trail.gameObject, trailDestroyDelay);
    Destroy(gameObject);
  }
}
