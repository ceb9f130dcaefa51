/*
 * Drives the ragdoll that replaces a killed zombie. Each Activate or Explode call first runs
 * Initialize, which builds the joint table and section materials, then unparents the ragdoll and
 * has each section copy the living pose and switch to physics. Afterwards the ragdoll either fades
 * out over 0.4 s and deactivates, is destroyed once no section is visible, or has Reassemble tween
 * every joint back and run a callback when all sections finish, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieRagdoll : MonoBehaviour {
	public ZombieRagdollSection[] sections;
	
	/// <summary>
	/// Every section adds its joints here, so a joint name repeated across sections throws from
	/// Dictionary.Add.
	/// </summary>
	public Dictionary<string, ZombieRagdollJoint> joints {
		get;
		protected set;
	}
	
	public Material burnMaterial;
	public Material fadeMaterial;
	
	protected Material _fadeMaterialInstance;
	
	protected GoKitLite.TweenReference _fadeTween;
	
	protected Texture _defaultTexture;
	protected Texture _burnTexture;
	
	public float recycleTime = 5.0f;
	
	public GameObject christmasHat;
	public GameObject easterHat;
	
	public void Initialize() {
		// create materials
		_fadeMaterialInstance = Object.Instantiate(fadeMaterial);

		// grab textures
		_defaultTexture = fadeMaterial.mainTexture;
		_burnTexture = burnMaterial.mainTexture;
		
		// create joint table
		joints = new Dictionary<string, ZombieRagdollJoint>();
		
		// initialize sections
		for(int i = 0; i < sections.Length; i++) {
			sections[i].Initialize(joints, burnMaterial, _fadeMaterialInstance);
		}
		
		// holiday stuff
		if(!Holidays.isChristmas && christmasHat) {
			Destroy(christmasHat.gameObject);
			christmasHat = null;
		}
		if(!Holidays.isEaster && easterHat) {
			Destroy(easterHat.gameObject);
			easterHat = null;
		}
	}
	
	public void Activate(Dictionary<string, ZombieJoint> joints, Vector3 point, Vector3 force, Color c) {
		Initialize();
		
		// enable gameobject
		gameObject.SetActive(true);
		
		// remove from parent
		transform.parent = null;
		
		// find section closest to point
		float bestSqrDistance = float.MaxValue;
		// Sections return PositiveInfinity when no joint has both a rigidbody and a collider.
		// Infinity is not below MaxValue, so in that case the hit falls back to section 0.
		int index = 0;
		for(int i = 0; i < sections.Length; i++) {
			float d = sections[i].Activate(joints, point, force);
			if(d < bestSqrDistance) {
				bestSqrDistance = d;
				index = i;
			}
		}
		
		// add stab wound/blood
		sections[index].Hit(force, c);
		
		// headshot achievement
		if(sections[index].head) {
			SZ3Achievements.HeadshotZombie();
		}
	}
	
	public void Activate(Dictionary<string, ZombieJoint> joints) {
		Initialize();
		
		// enable gameobject
		gameObject.SetActive(true);
		
		// remove from parent
		transform.parent = null;
		
		for(int i = 0; i < sections.Length; i++) {
			sections[i].Activate(joints);
		}
	}
	
	public void Explode(Dictionary<string, ZombieJoint> joints, Vector3 point, float radius, float force, Color c) {
		Initialize();
		
		// enable gameobject
		gameObject.SetActive(true);
		
		// remove from parent
		transform.parent = null;
		
		for(int i = 0; i < sections.Length; i++) {
			sections[i].Explode(joints, point, radius, force, c);
		}
	}
	
	public void Reassemble(Dictionary<string, ZombieJoint> joints, System.Action callback) {
		// Stops a running fade, so its completion handler cannot deactivate the object during
		// reassembly.
		_fadeTween.stop(false);
		
		gameObject.SetActive(true);
		_reassembleCallback = callback;
		_reassembleCounter = 0;
		
		// when animation finished, call function again
		for(int i = 0; i < sections.Length; i++) {
			// Each section calls OnSectionReassembled once, after all of its joints have finished.
			sections[i].Reassemble(joints, OnSectionReassembled);
		}
	}
	
	void OnDestroy() {
		Destroy(_fadeMaterialInstance);
	}
	
	// recycle
	public void Release() {
		// An inactive ragdoll has already faded out and is destroyed now; an active one waits
		// until it is off screen.
		if(!gameObject.activeSelf) {
			Destroy(gameObject);
		}
		else {
			StartCoroutine(Recycle());
		}
	}
	
	public void FadeOut() {
		// determine if should be on fire
		if(sections[0].burnValue > 0.5f) {
			_fadeMaterialInstance.mainTexture = _burnTexture;
		}
		else {
			_fadeMaterialInstance.mainTexture = _defaultTexture;
		}
		
		_fadeMaterialInstance.SetFloat("_Fade", 1.0f);
		for(int i = 0; i < sections.Length; i++) {
			sections[i].BeginFade();
		}
		// DoFade receives t from 0 to 1 over 0.4 s, so _Fade falls from 1 to 0. OnFadeFinished
		// then runs.
		_fadeTween = GoKitLite.instance.customAction(transform, 0.4f, DoFade, 0.0f, GoKitLiteEasing.Quadratic.EaseOut, false).setCompletionHandler(OnFadeFinished).getReference();
	}
	
	// re-assembly data and functions
	
	protected System.Action _reassembleCallback;
	protected int _reassembleCounter;
	
	protected void OnSectionReassembled() {
		_reassembleCounter++;
		// For example, with 6 sections the first five calls return and the sixth runs the
		// callback. The callback is cleared before it is invoked, so it runs only once.
		if(_reassembleCounter < sections.Length) {
			return;
		}
		
		System.Action action = _reassembleCallback;
		_reassembleCallback = null;
		if(action != null) {
			action();
		}
		// destroy myself
		Destroy(gameObject);
	}
	
	protected IEnumerator Recycle() {
	
		// wait until no longer visible
		while(gameObject.activeSelf) {
			bool pieceActive = false;
			for(int i = 0; i < sections.Length; i++) {
				if(sections[i].skinnedRenderer.isVisible) {
					pieceActive = true;
					break;
				}
			}
			
			// if none of the sections are active, finish
			if(pieceActive == false) {
				break;
			}
			
			// try again in 0.5 seconds
			yield return new WaitForSeconds(0.5f);
		}
		Destroy(gameObject);
	}
	
	protected void DoFade(Transform trans, float t) {
		_fadeMaterialInstance.SetFloat("_Fade", 1.0f - t);
	}
	
	protected void OnFadeFinished(Transform trans) {
		for(int i = 0; i < sections.Length; i++) {
			sections[i].EndFade();
		}
		gameObject.SetActive(false);
	}
}
