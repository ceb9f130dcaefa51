using System.Collections;
using UnityEngine;

/// <summary>
/// Pushed sideways by whole units when shot. It kills zombies it lands on or slides into.
/// </summary>
public class Block : MonoBehaviour
{
  public Rigidbody parentRigidbody;  // Rigidbody to take velocity from

  public int moveDistance = 1;  // Distance to move when hit with a bullet

  protected bool _moving;

  private void OnCollisionEnter(Collision c)
  {
    // Don't hit zombies if the block isn't moving very fast
    if (Mathf.Abs(parentRigidbody.velocity.y) < 0.1f)
    {
      return;
    }

    // Hit any zombies with the collider
    ZombieCollision zombie = c.collider.GetComponent<ZombieCollision>();
    if (!zombie)
    {
      return;
    }

    zombie.Kill(c.contacts[0].point, GetComponent<Rigidbody>().velocity);
  }

  private void OnTriggerEnter(Collider c)
  {
    // Hit any zombies with the trigger
    ZombieCollision zombie = c.GetComponent<Collider>().GetComponent<ZombieCollision>();
    if (!zombie)
    {
      return;
    }

    // The collider is only a trigger during Move, so this fires for zombies the block slides into.
    zombie.Kill(transform.position, new Vector3(moveDistance, 0.0f, 0.0f));
  }

  public void Hit(BulletHitInfo info)
  {
    // Hits during a move are ignored.
    if (_moving)
    {
      return;
    }

    // Determine which direction to move    
    Vector3 hitPoint = transform.InverseTransformPoint(info.point);
    // A hit on the left half (local x < 0) pushes toward +x.
    int distance = hitPoint.x < 0.0f ? moveDistance : -moveDistance;

    // Do a raycast to see how far we can move
    Vector3 start = transform.position;
    // The ray starts 0.1 inside the leading face, so the block's own collider is not reported.
    start.x = (hitPoint.x < 0.0f) ?
      GetComponent<Collider>().bounds.max.x - 0.1f :
      GetComponent<Collider>().bounds.min.x + 0.1f;
    var ray = new Ray(start, new Vector3(distance > 0 ? 1 : -1, 0.0f, 0.0f));
    RaycastHit hitInfo;
    if (Physics.Raycast(ray, out hitInfo, Mathf.Abs(distance), 1))
    {
      // Truncated to whole units: an obstacle 0.9 away gives 0, and the block does not move.
      distance = distance > 0 ? (int)hitInfo.distance : -(int)hitInfo.distance;
    }

    // Don't move if the distance is zero
    if (distance == 0)
    {
      return;
    }

    StartCoroutine(Move(distance));
  }

  protected IEnumerator Move(int distance)
  {
    _moving = true;
    Transform trans = transform;
    Vector3 start = trans.position;
    Vector3 end = trans.position + new Vector3(distance, 0.0f, 0.0f);
    // 0.25 s per unit, e.g. 2 units takes 0.5 s.
    float time = Mathf.Abs(distance) * 0.25f;
    float target = Time.time + time;

    GetComponent<Rigidbody>().isKinematic = true;
    // Kinematic so physics doesn't fight the scripted motion, and a trigger so zombies reach
    // OnTriggerEnter.
    GetComponent<Collider>().isTrigger = true;
    while (Time.time < target)
    {
      // Lerp the block's position (using t * t instead of t for easing)
      float t = (target - Time.time) / time;
      // t runs from 1 to 0, so t*t starts fast and slows near the end.
      trans.position = Vector3.Lerp(end, start, t * t);
      yield return 0;
    }

    // Snap to the exact end, since the last frame stops short of it.
    trans.position = end;
    GetComponent<Rigidbody>().isKinematic = false;
    GetComponent<Collider>().isTrigger = false;
    GetComponent<Rigidbody>().WakeUp();
    _moving = false;
  }

}
