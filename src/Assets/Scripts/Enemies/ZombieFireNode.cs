/*
 * Makes a burnable trigger volume that follows one zombie joint. CreateNode adds a kinematic
 * rigidbody, a trigger slightly larger than the ragdoll joint's collider, and flame bounds;
 * FindAttachedNodes links the node both ways to nearby nodes. When lit, the node changes layer,
 * notifies ZombieFire, spawns a flame, lights its linked nodes after 0.2 s, then raises its
 * ragdoll section's burnValue over 3 s and turns its trigger off. On death it moves onto the
 * ragdoll joint; on revival it moves back onto the living joint and reverses the burn over 1 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieFireNode : MonoBehaviour {
	public ZombieFire zombieFire { get; protected set; }
	
	public bool lit { get; protected set; }
	public ZombieRagdollSection ragdollSection { get; protected set; }
	
	public List<ZombieFireNode> connectedNodes;
	public Bounds flameBounds;
	
	public Collider ignoreCollider;
	
	/// <summary>
	/// Only a lit node with its trigger enabled passes contacts to Flame.OnFlameCollision, so a
	/// burning body can set fire to what it touches until its burn ends.
	/// </summary>
	void OnTriggerEnter(Collider c) {
		if(!lit) {
			return;
		}
		
		Flame.OnFlameCollision(transform.position, c);
	}
	
	/// <summary>
	/// Nodes start inert; the trigger stays off until the node is lit or the zombie dies.
	/// </summary>
	public void Initialize(ZombieFire f) {
		GetComponent<Collider>().enabled = false;
		GetComponent<Rigidbody>().detectCollisions = false;
		
		zombieFire = f;
	}
	
	/// <summary>
	/// jointName must be a key in joints, or the indexer throws KeyNotFoundException.
	/// </summary>
	public void OnZombieKilled(Dictionary<string, ZombieRagdollJoint> joints) {
		ragdollSection = joints[jointName].section;
		
		Transform t = transform;
		t.parent = joints[jointName].transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		
		// if lit, don't renable
		if(lit) {
			// if not burned
			if(!GetComponent<Collider>().enabled) {
				ragdollSection.burnValue = 1.0f;
			}
			return;
		}
		
		Collider c = GetComponent<Collider>();
		c.enabled = true;
		
		GetComponent<Rigidbody>().detectCollisions = true;
		
		// ignore collision with lit node colliders
		for(int i = 0; i < zombieFire.fireNodes.Length; i++) {
			if(!zombieFire.fireNodes[i].lit) {
				continue;
			}
			
			Collider o = zombieFire.fireNodes[i].GetComponent<Collider>();
			if(!o.enabled) {
				continue;
			}
			
			Physics.IgnoreCollision(c, o, true);
		}
	}
	
	public void OnZombieRevived(Dictionary<string, ZombieJoint> joints) {
		Transform t = transform;
		
		// Halts a running LightConnectedNodes first, so it cannot keep raising burnValue while the
		// reverse burn lowers it.
		StopAllCoroutines();
		
		if(ragdollSection != null && lit) {
			// Only a node that burned on a ragdoll section plays the reverse burn, taking
			// burnValue from 1 to 0 over 1 s through DoReverseBurn.
			GoKitLite.instance.customAction(t, 1.0f, DoReverseBurn, 0.0f, GoKitLiteEasing.Quadratic.EaseIn, false);
		}
		lit = false;
		
		GetComponent<Collider>().enabled = false;
		
		GetComponent<Rigidbody>().detectCollisions = false;
		
		t.parent = joints[jointName].transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		
		// This is the layer CreateNode assigns; lit nodes use 19.
		gameObject.layer = 20;
	}
	
	public void OnFlameContact() {
		// is lit, exit
		if(lit) {
			return;
		}
		// lit
		lit = true;
		
		// enable collider for collision testing
		Collider c = GetComponent<Collider>();
		c.enabled = true;
		
		// enable collision
		GetComponent<Rigidbody>().detectCollisions = true;
		
		// ignore collision with lit nodes
		if(ignoreCollider != null && ignoreCollider.gameObject.activeInHierarchy) {
			Physics.IgnoreCollision(c, ignoreCollider, true);
		}
		else {
			for(int i = 0; i < zombieFire.fireNodes.Length; i++) {
				if(zombieFire.fireNodes[i].lit) {
					continue;
				}
				
				Collider o = zombieFire.fireNodes[i].GetComponent<Collider>();
				if(!o.enabled) {
					continue;
				}
				
				Physics.IgnoreCollision(c, o, true);
			}
		}
		
		gameObject.layer = 19;
		
		// Runs after lit is set, so this node counts toward the total.
		zombieFire.OnNodeLit();
		
		Flame.CreateBoxFlameNoCollision(transform, flameBounds.center, flameBounds.size, 3.25f, true);
		
		StartCoroutine(LightConnectedNodes());
	}
	
	protected IEnumerator LightConnectedNodes() {
		yield return new WaitForSeconds(0.2f);
		for(int i = 0; i < connectedNodes.Count; i++) {
			connectedNodes[i].OnFlameContact();;
		}
		
		// gradually burn
		bool setBurnValue = false;
		if(ragdollSection != null) {
			// The ramp starts only on an unburned section. Setting 0.05 at once moves the value
			// off zero, so other nodes on the same section see nonzero and leave the ramp to this
			// one.
			setBurnValue = ragdollSection.burnValue == 0.0f;	// careful of overwriting burn value while setting it to maintain reverse burn
		}
		if(setBurnValue) {
			ragdollSection.burnValue = 0.05f;
		}
		float t = Time.time + 3.0f;
		while(Time.time < t) {
			if(setBurnValue) {
				// u falls from 1 to 0 over 3 s, so burnValue rises from 0 to 1. For example, 1.5 s
				// in, u is 0.5 and burnValue is 0.5.
				float u = (t - Time.time) / 3.0f;
			
				if(ragdollSection != null) {
					ragdollSection.burnValue = 1.0f - u;
				}
			}
			yield return 0;
		}
		
		if(ragdollSection != null) {
			ragdollSection.burnValue = 1.0f;
		}
		
		// The trigger turns off after the burn, so a finished node no longer ignites anything.
		GetComponent<Collider>().enabled = false;
		GetComponent<Rigidbody>().detectCollisions = false;
	}
	
	// animation
	
	public string jointName;
	
	protected void DoReverseBurn(Transform trans, float t) {
		if(ragdollSection == null) {
			return;
		}
		
		ragdollSection.burnValue = 1.0f - t;
	}
	
	protected void OnFinishReverseBurn() {
		ragdollSection = null;
	}
	
	/// <summary>
	/// Triggers are padded by 0.25 so they reach past the body surface. Capsule flame bounds use
	/// the unpadded radius. For example, radius 0.1, height 0.5 and Y direction give a size of
	/// (0.2, 0.7, 0.2).
	/// </summary>
	public void CreateNode(ZombieRagdollJoint j, Transform parent, Collider c, Collider i) {
		ignoreCollider = i;
		
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		Rigidbody r = gameObject.AddComponent<Rigidbody>();
		// Kinematic, so the node follows its parent transform and can raise trigger events without
		// physics pushing it.
		r.isKinematic = true;
		
		// determine collider type
		if(c is CapsuleCollider) {
			CapsuleCollider capsule = (CapsuleCollider)c;
			// morph type
			CapsuleCollider f = gameObject.AddComponent<CapsuleCollider>();
			f.center = capsule.center;
			f.height = capsule.height;
			f.direction = capsule.direction;
			f.radius = capsule.radius + 0.25f;
			f.isTrigger = true;
			
			float sizex = capsule.height + capsule.radius * 2.0f;
			float sizey = capsule.radius * 2.0f;
			Vector3 size;
			// CapsuleCollider direction 0, 1 and 2 mean the X, Y and Z axes.
			if(capsule.direction == 0) {
				size = new Vector3(sizex, sizey, sizey);
			}
			else if(capsule.direction == 1) {
				size = new Vector3(sizey, sizex, sizey);
			}
			else {
				size = new Vector3(sizey, sizey, sizex);
			}
			
			flameBounds = new Bounds(f.center, size);
		}
		else if(c is BoxCollider) {
			BoxCollider box = (BoxCollider)c;
			// morph type
			BoxCollider f = gameObject.AddComponent<BoxCollider>();
			f.center = box.center;
			f.size = box.size + new Vector3(0.25f, 0.25f, 0.25f);
			f.isTrigger = true;
			
			flameBounds = new Bounds(f.center, f.size);
		}
		else if(c is SphereCollider) {
			SphereCollider sphere = (SphereCollider)c;
			// morph type
			SphereCollider f = gameObject.AddComponent<SphereCollider>();
			f.center = sphere.center;
			f.radius = sphere.radius + 0.25f;
			f.isTrigger = true;
			
			float d = f.radius * 2.0f;
			
			flameBounds = new Bounds(f.center, new Vector3(d, d, d));
		}
		
		
		// assign sections to parent ragdoll
		jointName = j.jointName;

		gameObject.layer = 20;
		
		connectedNodes = new List<ZombieFireNode>();
	}
	
	public void FindAttachedNodes() {
		Transform parent = transform.parent;
		if(parent == null) {
			return;
		}
		
		AddSubNodes(parent);
	}
	
	/// <summary>
	/// Checks the direct children of trans first, links the first node found both ways and stops.
	/// Only if none is found does it recurse into each child, and each child branch can add its own
	/// link. The search starts at the parent, so siblings are checked first.
	/// </summary>
	protected void AddSubNodes(Transform trans) {
		Transform main = transform;
		
		foreach(Transform t in trans) {
			if(t == main) {			// would be myself
				continue;
			}
			ZombieFireNode f = t.GetComponent<ZombieFireNode>();
			if(f == null) {
				continue;
			}
			
			connectedNodes.Add(f);
			f.connectedNodes.Add(this);
			return;
		}
		
		// didn't find, check children
		foreach(Transform t in trans) {
			if(t == main) {			// would be myself
				continue;
			}
			AddSubNodes(t);
		}
	}
}
