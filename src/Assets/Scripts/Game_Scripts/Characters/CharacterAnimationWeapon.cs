/*
 * Drives a weapon-holding character. Aim places and orients the weapon along the aim direction and
 * sets target values for IK and head look. LateUpdate moves the actual weights toward those
 * targets, and OnAnimatorIK applies them.
 */
using UnityEngine;

public class CharacterAnimationWeapon : CharacterAnimation {
  public CharacterWeapon weapon;
  public AnimationCurve weaponDistanceCurve;
  public float maxWeaponDistance;

  public override bool looking { get { return _lookWeight > 0.95f; } }

  protected Transform _weaponTransform;
  protected int _aimState;
  protected int _recoilState;
  protected int _idleState;
  protected float _targetIkValue;
  protected float _ikWeight = 1f;
  protected Vector3 _targetLookPoint;
  protected float _targetLookValue;
  protected float _lookWeight;
  protected bool _aiming;
  protected float _aimDirection;

  protected void Awake() {
    _weaponTransform = weapon.transform;
    _aimState = Animator.StringToHash("Aim");
    _recoilState = Animator.StringToHash("Shooting Recoil");
    _idleState = Animator.StringToHash("Idle");
  }

  protected void OnAnimatorIK(int layer) {
    weapon.UpdateIK();
    animator.SetLookAtPosition(_targetLookPoint);
    animator.SetLookAtWeight(_lookWeight);
  }

  protected void LateUpdate() {
    float s;
    // Steps toward the target at 5 per second and clamps to 0..1, so a full blend in or out takes
    // 0.2 s.
    if (_targetIkValue > _ikWeight) s = 1f; else if (_targetIkValue < _ikWeight) s = -1f; else s = 0f;
    _ikWeight += 5f * Time.deltaTime * s;
    _ikWeight = Mathf.Clamp(_ikWeight, 0f, 1f);
    weapon.ikWeight = _ikWeight;

    if (_targetLookValue > _lookWeight) s = 1f; else if (_targetLookValue < _lookWeight) s = -1f; else s = 0f;
    _lookWeight += 5f * Time.deltaTime * s;
    _lookWeight = Mathf.Clamp(_lookWeight, 0f, 1f);
    // OnAnimatorIK does not run while the animator is disabled (as during a path move), so the
    // weapon IK is refreshed here instead.
    if (!animator.enabled) {
      weapon.UpdateIK();
    }
  }

  public override float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos) {
    float angle = Vector3.Angle(Vector3.up, dir);
    // The curve is sampled at the same 0..1 angle fraction and scaled by maxWeaponDistance; a
    // curve value of 0.5 with a maximum of 2 puts the weapon 1 unit out along the aim.
    float a = weaponDistanceCurve.Evaluate(angle / 180f) * maxWeaponDistance;
    animator.Play(_aimState, 0, angle / 180f);
    _aiming = true;
    _aimDirection = angle;
    _targetIkValue = 1f;
    _targetLookValue = 1f;
    _targetLookPoint = reticlePos;
    _weaponTransform.right = dir;
    _weaponTransform.localPosition = firePos + dir * a;
    // Adding muzzleOffset makes the returned distance reach the muzzle, where Character starts the
    // drawn path.
    return a + weapon.muzzleOffset;
  }

  public override void Relax() {
    _targetIkValue = 0f;
    _targetLookValue = 0f;
  }

  public override float Fire(Vector3 dir) {
    animator.Play(_recoilState);
    weapon.Fire(dir);
    // Zero delay, so Character spawns the bullet on the same frame.
    return 0f;
  }

  public override void Idle() {
    animator.Play(_idleState);
  }
}
