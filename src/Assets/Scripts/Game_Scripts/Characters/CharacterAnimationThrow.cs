/*
 * Drives a throwing character. Aim scrubs the Aim state by angle and shows the ball. Fire plays
 * the throw and hides the ball after fireDelay, returning that same delay so Character spawns the
 * bullet as the ball disappears. Its sounds are loaded on Awake and unloaded on destroy.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimationThrow : CharacterAnimation {
  public GameObject ball;
  public float fireDelay;
  public SoundCollection sounds;

  /// <summary>
  /// _lookWeight here is only ever 0 or 1, so this is true exactly when Aim has run since the last
  /// Relax.
  /// </summary>
  public override bool looking { get { return _lookWeight > 0.95f; } }

  protected float _lookWeight;
  protected float _lookAngle;

  protected int _idleState;
  protected int _aimState;
  protected int _windUpState;

  protected void Awake() {
    _idleState = Animator.StringToHash("Idle");
    _aimState = Animator.StringToHash("Aim");
    _windUpState = Animator.StringToHash("Wind Up");
    sounds.LoadToManager();
  }

  protected void OnDestroy() {
    sounds.UnloadFromManager();
  }

  public override float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos) {
    // The angle from straight up, 0..180°, becomes a 0..1 normalized time in the Aim state; aiming
    // horizontally gives 90° → 0.5.
    _lookAngle = Vector3.Angle(Vector3.up, dir) / 180f;
    _lookWeight = 1f;
    animator.Play(_aimState, 0, _lookAngle);
    ball.gameObject.SetActive(true);
    // A fixed muzzle distance of 3 units from the fire point.
    return 3f;
  }

  public override void Relax() {
    _lookWeight = 0f;
  }

  public override float Fire(Vector3 dir) {
    animator.SetFloat("Throw Angle", _lookAngle);
    animator.Play("Throw");
    StartCoroutine(DelayedFire());
    SFXManager.PlaySound("throw");
    return fireDelay;
  }

  public override void Idle() {
    animator.Play(_idleState);
  }

  protected IEnumerator DelayedFire() {
    if (fireDelay > 0f) yield return new WaitForSeconds(fireDelay);
    ball.gameObject.SetActive(false);
  }
}
