/*
 * A pooled particle effect that starts its ParticleSystem when reused. It frees itself after the
 * system's duration, and stops the system when parked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RecycleableParticle : RecycleableObject {
	protected ParticleSystem _particleSystem;
	
	public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node) {
		base.OnAdd(r, prefab, node);
		_particleSystem = GetComponent<ParticleSystem>();
		if(!_particleSystem) Debug.LogWarning("No particle system attached to recycleable particle");
	}
	public override void OnRecycled() {
		base.OnRecycled();
		_particleSystem.Play();
		// The coroutine calls Free after one duration, so the pool gets the object back without
		// the caller doing so.
		StartCoroutine(Deactivate());
	}
	public override void OnFree() {
		base.OnFree();
		_particleSystem.Stop();
		// Reparents again after the base class has already done so, which leaves the same parent.
		transform.parent = _recycler.parentTransform;
	}

	private IEnumerator Deactivate() {
		yield return new WaitForSeconds(_particleSystem.duration);
		Free();
	}
}
