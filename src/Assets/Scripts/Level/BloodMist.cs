/*
 * Pooled blood mist: after LoadParticle creates the recycler, CreateBlood tints a pooled instance.
 * DoPlay keeps it at a point on the parent for the particle duration plus one second, freeing it
 * early if the parent is destroyed.
 */
using System.Collections;
using UnityEngine;

public class BloodMist : RecycleableObject
{
  protected static BloodMist _bloodMist;

  public ParticleSystem particles;

  public static void LoadParticle()
  {
    _bloodMist = (Resources.Load("Particles/Blood_Mist") as GameObject).GetComponent<BloodMist>();
    _bloodMist.CreateRecycler();
  }

  public static void FreeParticle()
  {
    _bloodMist.DestroyRecycler();
    _bloodMist = null;
  }

  public static void CreateBlood(Transform parent, Vector3 localPos, Color c)
  {
    var bloodMist = _bloodMist.GetNext() as BloodMist;
    bloodMist.Create(parent, localPos, c);
  }

  public void Create(Transform parent, Vector3 localPos, Color c)
  {
    particles.startColor = c;
    particles.Play();

    // Runs one second past the particle system's duration before Free, after which OnFree stops
    // the particles.
    StartCoroutine(DoPlay(parent, localPos, particles.duration + 1.0f));
  }

  public override void OnFree()
  {
    base.OnFree();
    particles.Stop();
  }

  private IEnumerator DoPlay(Transform parent, Vector3 pos, float d)
  {
    float t = 0.0f;
    while (t < d)
    {
      if (!parent)
      {
        break;
      }
      _transform.position = parent.TransformPoint(pos);
      yield return 0;
      t += Time.deltaTime;
    }

    Free();
  }
}
