using UnityEngine;

// The weapon the character aims: it is posed by the aim, and the hands are drawn onto its grips by the IK weight.
public class CharacterWeapon : MonoBehaviour {
  public float muzzleOffset;        // Distance from the weapon's origin to its muzzle
  public Transform leftHand;
  public Transform rightHand;
  public Transform leftGrip;
  public Transform rightGrip;
  public ParticleSystem muzzleFlash;

  public float ikWeight { set { _ikWeight = value; } }

  protected float _ikWeight;

  public void UpdateIK() {
    leftHand.position = Vector3.Lerp(leftHand.position, leftGrip.position, _ikWeight);
    rightHand.position = Vector3.Lerp(rightHand.position, rightGrip.position, _ikWeight);
  }

  public void Fire(Vector3 dir) {
    muzzleFlash.Play();
  }
}
