/*
 * Pulls both hands of the Animator's IK toward two target transforms on each IK pass, using
 * inspector-set weights for position and rotation. Unity calls OnAnimatorIK only for Animator
 * layers that have IK Pass enabled.
 */
using UnityEngine;

public class _TEMP_IkTest : MonoBehaviour
{
	public Transform		rightArmTarget;
	public Transform		leftArmTarget;
	/// <summary>
	/// Weights run from 0 (animation only) to 1 (fully at the target); both hands default to fully
	/// following.
	/// </summary>
	public float			rightHandPositionWeight	= 1f;
	public float			rightHandRotationWeight	= 1f;
	public float			leftHandPositionWeight	= 1f;
	public float			leftHandRotationWeight	= 1f;

	protected Animator		_animator;
	
	public _TEMP_IkTest() {}
	private void Start()
	{
		_animator	= GetComponent<Animator>();
	}
	
	private void OnAnimatorIK(int layer)
	{
		// NOTE : RIGHT
		_animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandPositionWeight);
		_animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandRotationWeight);
		_animator.SetIKPosition(AvatarIKGoal.RightHand, rightArmTarget.position);
		_animator.SetIKRotation(AvatarIKGoal.RightHand, rightArmTarget.rotation);
		
		// NOTE : LEFT
		_animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandPositionWeight);
		_animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandRotationWeight);
		_animator.SetIKPosition(AvatarIKGoal.LeftHand, leftArmTarget.position);
		_animator.SetIKRotation(AvatarIKGoal.LeftHand, leftArmTarget.rotation);
	}
}
