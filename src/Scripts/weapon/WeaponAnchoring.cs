/*
 * Keeps this object posed between two hand transforms, as a held weapon would be. The first Update
 * starts Initialize, which waits for the end of the frame and records this object's position and
 * rotation relative to each hand. Later Updates rebuild a pose from each hand, blend left to right
 * by leftRightBias, then move the current pose toward that blend by anchorBias.
 */
using UnityEngine;
using System.Collections;

public class WeaponAnchoring : MonoBehaviour
{
	/// <summary>
	/// Clamped to 0..1 and defaulting to 0; at 0 the transform does not follow the hands, and at 1
	/// it snaps to the blended pose every frame.
	/// </summary>
	public float anchorBias
	{
		get { return this._anchorBias; }
		set { this._anchorBias = Mathf.Clamp(value, 0f, 1f); }
	}

	/// <summary>
	/// At 0 only the left hand's pose is used, and at 1 only the right hand's.
	/// </summary>
	public float leftRightBias
	{
		get { return this._leftRightBias; }
		set { this._leftRightBias = Mathf.Clamp(value, 0f, 1f); }
	}

	public Transform leftHand;
	public Transform rightHand;
	
	public Transform leftHandAnchor;
	public Transform rightHandAnchor;

	protected float _anchorBias;
	protected float _leftRightBias;

	/// <summary>
	/// Filled once by Initialize and applied every Update afterwards.
	/// </summary>
	protected Vector3 _leftHandPositionOffset;
	protected Quaternion _leftHandRotationOffset;
	
	protected Vector3 _rightHandPositionOffset;
	protected Quaternion _rightHandRotationOffset;

	protected Transform _transform;

	protected bool _initialized;

	private void Awake()
	{
		this._transform = this.transform;
	}
	private void Update()
	{
		if (!this._initialized)
		{
			this.StartCoroutine(this.Initialize());
			return;
		}

		Vector3 leftPos = this.leftHand.TransformPoint(this._leftHandPositionOffset);
		Quaternion leftRot = this.leftHand.rotation * this._leftHandRotationOffset;

		Vector3 rightPos = this.rightHand.TransformPoint(this._rightHandPositionOffset);
		Quaternion rightRot = this.rightHand.rotation * this._rightHandRotationOffset;

		Vector3 pos = Vector3.Lerp(leftPos, rightPos, this._leftRightBias);
		Quaternion rot = Quaternion.Lerp(leftRot, rightRot, this._leftRightBias);

		// The per-frame lerp closes that fraction of the gap; 0.5 halves the distance to the
		// target each frame.
		this._transform.position = Vector3.Lerp(this._transform.position, pos, this._anchorBias);
		this._transform.rotation = Quaternion.Lerp(this._transform.rotation, rot, this._anchorBias);
	}

	protected IEnumerator Initialize()
	{
		// Offsets are sampled after this frame's updates have moved the hands and the weapon.
		yield return new WaitForEndOfFrame();

		this._initialized = true;

		this._leftHandPositionOffset = this.leftHand.InverseTransformPoint(this._transform.position);
		this._rightHandPositionOffset = this.rightHand.InverseTransformPoint(this._transform.position);

		this._leftHandRotationOffset = Quaternion.Inverse(this.leftHand.rotation) * this._transform.rotation;
		this._rightHandRotationOffset = Quaternion.Inverse(this.rightHand.rotation) * this._transform.rotation;
	}
}
