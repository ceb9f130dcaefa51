/*
 * Static registry of active bullets: subclasses add themselves when fired and remove themselves
 * when finished. Initialize must run first, because the list is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletBase : MonoBehaviour
{
  protected static List<BulletBase> _activeBullets;  // List of all the bullets that are active in the world
  protected Transform _transform;                    // Cached transform

  public static List<BulletBase> activeBullets
  {
    get { return _activeBullets; }
  }

  public static bool bulletsActive
  {
    get
    {
      // True while any fired bullet has not yet finished.
      return _activeBullets.Count > 0;
    }
  }

  public static void Initialize()
  {
    _activeBullets = new List<BulletBase>(20);
  }

  protected static void AddBullet(BulletBase b)
  {
    _activeBullets.Add(b);
  }

  protected static void RemoveBullet(BulletBase b)
  {
    _activeBullets.Remove(b);
  }

  public Vector3 position
  {
    get { return _transform.position; }
  }
}
