using System.Collections;
using UnityEngine;

public class BulletPhysics : BulletBase
{
  public Transform trail;                            // The bullet's trail - detaches on death
  public float zombiePhysicsMultiplier = 0.5f;       // Amount of force to apply to the zombie when the bullet hits a zombie
  public float force;                                // Amount of force to start the bullet with
  public Vector3 gravity;                            // Gravity to acommodate for
  public LayerMask activateLayers;                   // Layers to search for collisions
  public float duration;                             // The duration of the bullet (destroyed after this duration)
  public bool explode;                               // The bullet explodes
  public bool onFire;                                // The bullet leaves a flaming trail
  public float explosionForce;                       // The explosion force amount
  public float explosionRadius;                      // The explosion radius
  public float fireRadius;                           // The fire radius

  protected Bounds _levelBounds;                     // Level bounds
  protected Rigidbody _rigidbody;                    // Cached rigidbody
  protected Vector3 _prevRigidbodyPosition;          // Rigidbody's position before the physics update (used for sweep test)

  public Bounds levelBounds
  {
    get { return _levelBounds; }
  }

  private void Awake()
  {
    _transform = transform;
    _rigidbody = GetComponent<Rigidbody>();
    // Built-in gravity is off; the gravity field is applied as acceleration each FixedUpdate
    // instead.
    _rigidbody.useGravity = false;
  }

  // Fires the bullet through the level. 
  public void Fire(Vector3 position, Vector3 dir, Bounds bounds)
  {
    BulletBase.AddBullet(this);
    // Offset the bullet so the bullet can strike zombies on the spawn
    transform.position = position + dir;
    // VelocityChange ignores mass, adding dir*force straight to the velocity.
    _rigidbody.AddForce(dir * force, ForceMode.VelocityChange);

    _prevRigidbodyPosition = transform.position;
    _levelBounds = bounds;

    if (onFire)
    {
      Flame.CreateCapsuleFlame(transform, Vector3.zero, fireRadius, 0.0f, duration, false);
    }

    // Destroy bullet
    StartCoroutine(DelayedDeactivate());
  }

  private void FixedUpdate()
  {
    if (Time.timeScale == 0.0f)
    {
      return;
    }

    // Check if we're going too fast and might miss something
    float dist = Vector3.Distance(_rigidbody.position, _prevRigidbodyPosition) - 0.05f;
    Vector3 dir = (_rigidbody.position - _prevRigidbodyPosition) / dist;
    RaycastHit hit;
    float velocityMagnitude = Vector3.Magnitude(_rigidbody.velocity);
    if (velocityMagnitude > 20.0f && _rigidbody.SweepTest(dir, out hit, dist))
    {
      _rigidbody.position = _prevRigidbodyPosition + dir * hit.distance;
    }
    // Recorded after any correction, for the next step's sweep.
    _prevRigidbodyPosition = _rigidbody.position;
    _rigidbody.AddForce(gravity, ForceMode.Acceleration);

    // Destroy bullet
    if (!_levelBounds.Contains(_rigidbody.position))
    {
      Finish();
      return;
    }
  }

  // Stop the bullet
  public void Finish()
  {
    BulletBase.RemoveBullet(this);
    // Stops DelayedDeactivate so it cannot call Finish a second time.
    StopAllCoroutines();
    trail.parent = null;
    Destroy(trail.gameObject, 2.0f);
    Destroy(gameObject);
  }

  protected IEnumerator DelayedDeactivate()
  {
    // After duration the bullet optionally explodes, then finishes. Its own collider is passed to
    // CreateExplosion.
    yield return new WaitForSeconds(duration);

    if (explode)
    {
      Explosion.CreateExplosion(_rigidbody.position, explosionRadius, explosionForce, GetComponent<Collider>(), null);
    }

    Finish();
  }
}
