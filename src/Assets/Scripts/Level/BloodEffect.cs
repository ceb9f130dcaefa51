/*
 * Pooled blood splash. LoadParticle loads the prefab and creates its recycler, so it must run
 * before CreateBlood, and FreeParticle tears the pool down. CreateBlood takes the next pooled
 * instance, tints it and aims it along a direction. DoPlay then follows a point on the parent
 * transform and detaches the sprite effect so it stays where it started. It hides the effect after
 * 0.3 s and frees the object once the longer duration ends or the parent is destroyed; OnFree
 * reattaches and resets the effect.
 */
using System.Collections;
using UnityEngine;

public class BloodEffect : RecycleableObject
{
  protected static BloodEffect _bloodEffect;

  public ParticleSystem particles;
  public Animator effect;
  public SpriteRenderer spriteRenderer;
  protected Vector3 _effectPosition;

  public static void LoadParticle()
  {
    _bloodEffect = (Resources.Load("Particles/Blood") as GameObject).GetComponent<BloodEffect>();
    _bloodEffect.CreateRecycler();
  }

  public static void FreeParticle()
  {
    _bloodEffect.DestroyRecycler();
    _bloodEffect = null;
  }

  public static void CreateBlood(Transform parent, Vector3 localPos, Vector3 dir, Color c)
  {
    var bloodEffect = _bloodEffect.GetNext() as BloodEffect;
    bloodEffect.Create(parent, localPos, dir, c);
  }

  protected override void Awake()
  {
    base.Awake();
    // Stores the effect's local offset, which OnFree restores after DoPlay detaches it.
    _effectPosition = effect.transform.localPosition;
  }

  public void Create(Transform parent, Vector3 localPos, Vector3 dir, Color c)
  {
    const float effectDuration = 0.3f;
    particles.startColor = c;
    particles.Play();
    spriteRenderer.color = c;
    effect.Play("Effect", 0, 0.0f);

    _transform.right = dir;

    StartCoroutine(DoPlay(parent, localPos, effectDuration, particles.duration));
  }

  public override void OnFree()
  {
    base.OnFree();
    particles.Stop();
    effect.gameObject.SetActive(true);
    Transform effectTrans = effect.transform;
    effectTrans.parent = _transform;
    effectTrans.localPosition = _effectPosition;
  }

  private IEnumerator DoPlay(Transform parent, Vector3 pos, float effectDuration, float particleDuration)
  {
    float endDuration = Mathf.Max(effectDuration, particleDuration);
    float t = 0.0f;
    _transform.position = parent.TransformPoint(pos);
    effect.transform.parent = null;

    while (t < endDuration)
    {
      if (!parent)
      {
        break;
      }
      _transform.position = parent.TransformPoint(pos);

      // Hide the effect when done playing
      if (t > effectDuration && effect.gameObject.activeSelf)
      {
        effect.gameObject.SetActive(false);
      }
      yield return 0;
      t += Time.deltaTime;
    }

    Free();
  }
}
