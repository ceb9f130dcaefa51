/*
 * Destroys its own game object when any bullet hits it, ignoring the hit details.
 */
using UnityEngine;

public class BonusBox : MonoBehaviour
{
  protected LevelManager _manager;

  public void Initialize(LevelManager m)
  {
    _manager = m;
  }

  public void Hit(BulletHitInfo info)
  {
    Destroy(gameObject);
  }
}
