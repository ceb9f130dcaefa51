/*
 * Base for the character's animation drivers. The shared Animator helpers live here, while aiming,
 * relaxing, firing and idling are left to subclasses. Character calls these from its per-frame
 * aiming logic.
 */
using UnityEngine;

public abstract class CharacterAnimation : MonoBehaviour {
  public Animator animator;
  public string[] celebrations;
  public string[] levelWinCelebrations;

  public abstract bool looking { get; }

  public void StartLevel() {
    animator.Play("Start Level");
  }

  public void EnableAnimation() {
    animator.enabled = true;
  }

  public void DisableAnimation() {
    animator.enabled = false;
  }

  /// <summary>
  /// Random.Range with integers excludes the upper bound, so any listed celebration can play; an
  /// empty list plays nothing.
  /// </summary>
  public void Celebrate() {
    if (celebrations.Length == 0) return;
    animator.Play(celebrations[Random.Range(0, celebrations.Length)]);
  }

  public void WinLevel() {
    if (levelWinCelebrations.Length == 0) return;
    animator.Play(levelWinCelebrations[Random.Range(0, levelWinCelebrations.Length)]);
  }

  public abstract float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos);
  public abstract void Relax();
  public abstract float Fire(Vector3 dir);
  public abstract void Idle();
}
