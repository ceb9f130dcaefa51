using System;
using UnityEngine;

// Explosions: a pooled effect, and everything in the radius killed, pushed or blown up.
public static class Explosion
{
  public const string particlePath = "Particles/Explosion";

  public static event Action<Vector3> onExplosion;

  private static RecycleableExplosion _explosion;

  public static void LoadParticle()
  {
    _explosion = (Resources.Load(particlePath) as GameObject).GetComponent<RecycleableExplosion>();
    _explosion.CreateRecycler();
  }

  public static void FreeParticle()
  {
    _explosion.DestroyRecycler();
    _explosion = null;
  }

  // Explodes at the position. Zombies in the radius die, construct nodes are set off and pushed,
  // and puppies blow up. The ignored collider (the exploding object itself) and the sound may be null.
  public static void CreateExplosion(Vector3 position, float radius, float force, Collider ignore, string sound)
  {
    _explosion.GetNext(position, Quaternion.identity);
    if (!string.IsNullOrEmpty(sound))
    {
      SFXManager.PlaySound(sound);
    }

    Collider[] colliders = Physics.OverlapSphere(position, radius);
    for (int i = 0; i < colliders.Length; i++)
    {
      Collider c = colliders[i];
      if (c == ignore)
      {
        continue;
      }

      ZombieCollision zombie = c.GetComponent<ZombieCollision>();
      if (zombie)
      {
        zombie.KillExpolosion(position, radius, force);
      }

      ExplosionActivationNode node = c.GetComponent<ExplosionActivationNode>();
      if (node)
      {
        node.Activate(position, radius, force);
      }

      LevelGoalItemPuppy puppy = c.GetComponent<LevelGoalItemPuppy>();
      if (puppy)
      {
        puppy.Explode();
      }
    }

    if (onExplosion != null)
    {
      onExplosion(position);
    }
  }
}
