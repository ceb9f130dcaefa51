/*
 * Pool of spark particles: LoadParticle creates the recycler from the loaded prefab, CreateSparks
 * spawns one unrotated at a position, and FreeParticle releases the pool.
 */
using UnityEngine;

public class BulletSparks : RecycleableParticle
{
  protected static BulletSparks _bulletSparks;

  public static void LoadParticle()
  {
    _bulletSparks = (Resources.Load("Particles/Bullet_Sparks") as GameObject).GetComponent<BulletSparks>();
    _bulletSparks.CreateRecycler();
  }

  public static void FreeParticle()
  {
    _bulletSparks.DestroyRecycler();
    _bulletSparks = null;
  }

  public static void CreateSparks(Vector3 position)
  {
    _bulletSparks.GetNext(position, Quaternion.identity);
  }
}
