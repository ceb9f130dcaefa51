/*
 * Manages one detachable body part: its joints, its skinned renderer and an optional
 * CharacterJoint to another part. burnValue and the fade calls switch the renderer between the
 * default, transition, burned and fade materials. Activation puts its joints into physics. A hit
 * or a blast may break the CharacterJoint and spray blood. Reassembly counts joint callbacks
 * before reporting to ZombieRagdoll.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieRagdollSection : MonoBehaviour {
	public int detachOdds;
	public CharacterJoint attachedJoint;
	public SkinnedMeshRenderer skinnedRenderer;
	
	/// <summary>
	/// Clamped to 0..1. At 0 or 1 the renderer uses a plain material; in between, the transition
	/// shader blends by _TransitionValue. For example, setting 1.2 stores 1 and applies the burn
	/// material, and then setting 0.6 switches back to the transition material.
	/// </summary>
	public float burnValue {
		get {
			return _burnValue;
		}
		set {
			if(_burnValue <= 0.0f || _burnValue >= 1.0f) {
				skinnedRenderer.sharedMaterial = _transitionMaterial;
			}
			_burnValue = Mathf.Clamp(value, 0.0f, 1.0f);
			_transitionMaterial.SetFloat("_TransitionValue", _burnValue);
			if(_burnValue >= 1.0f) {
				skinnedRenderer.sharedMaterial = _burnMaterial;
			}
			if(_burnValue <= 0.0f) {
				skinnedRenderer.sharedMaterial = _defaultMaterial;
			}
		}
	}
	
	protected float _burnValue = 0.0f;
	
	public ZombieRagdollJoint[] ragdollJoints;
	
	public Transform attachedTransform;		// attached to another part
	
	protected Transform _transform;
	protected Transform attachedTransformParent;	// original parent of attached
	
	/// <summary>
	/// The attached part is parented here so it moves with this section until detachment restores
	/// its original parent.
	/// </summary>
	private void Awake() {
		_transform = transform;
		
		if(attachedTransform) {
			attachedTransformParent = attachedTransform.parent;
			attachedTransform.parent = _transform;
		}
	}
	
	protected Vector3 _hitPoint;
	protected Rigidbody _hitRigidbody;
	
	protected Material _defaultMaterial;
	protected Material _burnMaterial;
	protected Material _transitionMaterial;
	
	protected Material _fadeMaterial;
	
	public void Initialize(Dictionary<string, ZombieRagdollJoint> joints, Material bM, Material fM) {
		_defaultMaterial = skinnedRenderer.sharedMaterial;
		_burnMaterial = bM;
		_fadeMaterial = fM;
		
		// create transition material
		_transitionMaterial = new Material(Shader.Find("Hidden/Burn_Transition"));
		_transitionMaterial.SetTexture("_MainTex", skinnedRenderer.sharedMaterial.mainTexture);
		_transitionMaterial.SetTexture("_SecondTex", _burnMaterial.mainTexture);
		_transitionMaterial.SetColor("_Color", skinnedRenderer.sharedMaterial.color);
		
		for(int i = 0; i < ragdollJoints.Length; i++) {
			joints.Add(ragdollJoints[i].jointName, ragdollJoints[i]);
			// Fire nodes read this back-reference on death to find their section.
			ragdollJoints[i].section = this;
		}
	}
	
	private void OnDestroy() {
		Destroy(_transitionMaterial);
	}
	
	/// <summary>
	/// Returns the squared distance from point to the nearest joint collider bounds and records
	/// that hit point and rigidbody for Hit. Each joint gets a tenth of the force as an impulse. If
	/// no joint has both parts, it returns PositiveInfinity.
	/// </summary>
	public float Activate(Dictionary<string, ZombieJoint> joints, Vector3 point, Vector3 force) {
		float bestSqrDistance = float.PositiveInfinity;
		
		for(int i = 0; i < ragdollJoints.Length; i++) {
			ragdollJoints[i].Activate(joints);
			
			Rigidbody r = ragdollJoints[i].GetComponent<Rigidbody>();
			if(!r) {
				continue;
			}
			Collider c = r.GetComponent<Collider>();
			if(!c) {
				continue;
			}
			Vector3 p = c.ClosestPointOnBounds(point);
			float d = Vector3.SqrMagnitude(point - p);
			if(d < bestSqrDistance) {
				_hitPoint = p;
				_hitRigidbody = r;
				bestSqrDistance = d;
			}
			
			r.isKinematic = false;
			r.detectCollisions = true;
			r.WakeUp();
			r.AddForce(force * 0.1f, ForceMode.Impulse);
		}
		return bestSqrDistance;
	}
	
	public void Activate(Dictionary<string, ZombieJoint> joints) {
		for(int i = 0; i < ragdollJoints.Length; i++) {
			ragdollJoints[i].Activate(joints);
			
			Rigidbody r = ragdollJoints[i].GetComponent<Rigidbody>();
			if(!r) {
				continue;
			}
			r.isKinematic = false;
			r.detectCollisions = true;
			r.WakeUp();
		}
	}
	
	public void Explode(Dictionary<string, ZombieJoint> joints, Vector3 point, float radius, float force, Color color) {
		bool attachedDestroyed = false;
		for(int i = 0; i < ragdollJoints.Length; i++) {
			ragdollJoints[i].Activate(joints);

			// add force if within blast radius
			Rigidbody r = ragdollJoints[i].GetComponent<Rigidbody>();
			if(!r) {
				continue;
			}
			// get closest distance on collider bounds
			Collider c = r.GetComponent<Collider>();
			if(!c) {
				continue;
			}
			Vector3 p = c.ClosestPointOnBounds(point);
			float d = Vector3.Distance(point, p);
			
			// if close enough, separate attached or destroy
			if(!attachedDestroyed && attachedJoint != null && d < radius * 0.5f) {
				attachedDestroyed = true;
				Destroy(attachedJoint);
				if(attachedTransform) {
					// Destroy runs at the end of the frame, so attachedJoint.transform can still
					// be read here.
					BloodMist.CreateBlood(attachedJoint.transform, attachedJoint.transform.InverseTransformPoint(attachedTransform.position), color);
					
					// add some blood to the attached joint as well
					BloodMist.CreateBlood(attachedTransform, Vector3.zero, color);
				
					attachedTransform.parent = attachedTransformParent;
				}
			}
		}
		// apply force in a second pass
		for(int i = 0; i < ragdollJoints.Length; i++) {
			Rigidbody r = ragdollJoints[i].GetComponent<Rigidbody>();
			// skip if no rigidbody
			if(!r) {
				continue;
			}
			
			// activate
			r.isKinematic = false;
			r.detectCollisions = true;
			r.WakeUp();
			
			// Each joint gets the same impulse away from the blast plus 2 upward, whatever its
			// distance from the blast.
			r.AddForce((r.position - point).normalized * force + new Vector3(0.0f, 2.0f, 0.0f), ForceMode.Impulse);
		}
	}
	
	public void Hit(Vector3 force, Color c) {
		// possibly remove piece
		if(attachedJoint && Random.Range(0, detachOdds) == 0) {
			attachedJoint.connectedBody.AddForceAtPosition(force, _hitPoint, ForceMode.Impulse);
			Destroy(attachedJoint);
			
			if(attachedTransform) {
				BloodMist.CreateBlood(attachedJoint.transform, attachedJoint.transform.InverseTransformPoint(attachedTransform.position), c);
				
				// add some blood to the attached joint as well
				BloodMist.CreateBlood(attachedTransform, Vector3.zero, c);
				
				attachedTransform.parent = attachedTransformParent;
			}
		}
		
		// knock back
		_hitRigidbody.AddForceAtPosition(force, _hitPoint, ForceMode.Impulse);

		// blood
		Transform t = _hitRigidbody.transform;
		BloodEffect.CreateBlood(t, t.InverseTransformPoint(_hitPoint), force.normalized, c);
	}
	
	public void Reassemble(Dictionary<string, ZombieJoint> joints, System.Action callback) {
		_reassembleCallback = callback;
		_reassembleCounter = 0;
		
		// revert material at the start of this
		if(skinnedRenderer.sharedMaterial == _fadeMaterial) {
			skinnedRenderer.sharedMaterial = _defaultMaterial;
		}
		
		for(int i = 0; i < ragdollJoints.Length; i++) {
			ragdollJoints[i].Reassemble(joints, OnPieceReassembled);
		}
	}
	
	protected System.Action _reassembleCallback;
	protected int _reassembleCounter;
	
	protected void OnPieceReassembled() {
		_reassembleCounter++;
		// Counts joint completions in the same way as ZombieRagdoll counts section completions.
		if(_reassembleCounter < ragdollJoints.Length) {
			return;
		}
		
		System.Action action = _reassembleCallback;
		_reassembleCallback = null;
		if(action != null) {
			action();
		}
	}
	
	public void BeginFade() {
		skinnedRenderer.sharedMaterial = _fadeMaterial;
	}
	
	public void EndFade() {
		skinnedRenderer.sharedMaterial = _defaultMaterial;
	}
	
	// for achievements
	public bool head;
}
