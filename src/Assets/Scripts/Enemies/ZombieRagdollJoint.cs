/*
 * Places one ragdoll bone on the living bone of the same name and can tween it back there.
 * Activate copies the world position and rotation and stores the resulting local pose. Reassemble
 * freezes the body and tweens back to that pose over 1.5 s, then reports done.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieRagdollJoint : MonoBehaviour {
	public string jointName;
	[HideInInspector] public ZombieRagdollSection section;
	
	protected Vector3 _defaultPosition;
	protected Vector3 _defaultRotation;
	
	public void Activate(Dictionary<string, ZombieJoint> joints) {
		if(!joints.ContainsKey(jointName)) {
			// A missing name is only logged, and the stored pose keeps its earlier value.
			Debug.Log(jointName);
			return;
		}
		
		Transform target = joints[jointName].transform;
		// set position and rotation to match the zombie
		Transform t = transform;
		t.position = target.position;
		t.rotation = target.rotation;
		
		_defaultPosition = t.localPosition;
		_defaultRotation = t.localEulerAngles;
	}
	
	public void Reassemble(Dictionary<string, ZombieJoint> joints, System.Action callback) {
		Transform t = transform;
		
		Rigidbody r = GetComponent<Rigidbody>();
		Collider c = GetComponent<Collider>();
		if(r) {
			r.isKinematic = true;
		}
		if(c) {
			c.enabled = false;
		}
		
		GoKitLite.instance.localPositionTo(t, 1.5f, _defaultPosition, 0.0f, GoKitLiteEasing.Quadratic.EaseIn, false, false);
		// Only the rotation tween carries the callback; both tweens last 1.5 s, so they end
		// together.
		GoKitLite.instance.localRotationTo(t, 1.5f, _defaultRotation, 0.0f, GoKitLiteEasing.Quadratic.EaseIn, false, false).setCompletionHandler(callback);
	}
}
