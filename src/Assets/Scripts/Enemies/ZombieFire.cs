/*
 * Spreads fire across a zombie's body using one fire node per matched joint. SampleNodes builds
 * the nodes from the ragdoll prefab's jointed colliders, parents each node to the zombie joint of
 * the same name and links neighbouring nodes. Initialize must run afterwards so each node knows
 * this owner. A hit lights the nearest node, each node reports back through OnNodeLit, and when
 * every node is lit the zombie's KillFire runs. Death and revival calls pass through to each node,
 * so the nodes follow the ragdoll or the living body.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieFire : MonoBehaviour {
	public Zombie zombie;
	public ZombieFireNode[] fireNodes;
	
	/// <summary>
	/// Set by the first LightNearestNode and cleared only by OnZombieRevived, so a body is ignited
	/// from outside once per life; after that, fire spreads from node to node.
	/// </summary>
	protected bool _lit = false;
	
	public void Initialize() {
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].Initialize(this);
		}
	}
	
	public void LightNearestNode(Vector3 point) {
		// if already lit, exit
		if(_lit) {
			return;
		}
		
		// lit
		_lit = true;
		
		// get closest node
		ZombieFireNode node = null;
		// Distances are squared, which skips the square root and keeps the same order. Each
		// distance is measured to a node collider's bounds, so a point inside a bounds counts as
		// 0.
		float bestSqrDistance = float.MaxValue;
		for(int i = 0; i < fireNodes.Length; i++) {
			Vector3 bestPoint = fireNodes[i].GetComponent<Collider>().ClosestPointOnBounds(point);
			float sqrDistance = Vector3.SqrMagnitude(bestPoint - point);
			if(sqrDistance < bestSqrDistance) {
				bestSqrDistance = sqrDistance;
				node = fireNodes[i];
			}
		}
		
		// lit the closest node
		node.OnFlameContact();
	}
	
	public void OnZombieKilled(Dictionary<string, ZombieRagdollJoint> joints) {
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].OnZombieKilled(joints);
		}
	}
	
	public void OnZombieRevived(Dictionary<string, ZombieJoint> joints) {
		_lit = false;
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].OnZombieRevived(joints);
		}
	}
	
	/// <summary>
	/// Recounts on every call. For example, with 12 nodes, KillFire runs on the call that brings
	/// the count to 12. The zombie check lets nodes work without an owning zombie.
	/// </summary>
	public void OnNodeLit() {
		int litCount = 0;
		for(int i = 0; i < fireNodes.Length; i++) {
			if(fireNodes[i].lit) {
				litCount++;
			}
		}
		 if(litCount == fireNodes.Length  && zombie) {
			zombie.KillFire();
		}
	}
	
	/// <summary>
	/// Rebuilds every node from the prefab. DestroyImmediate removes the old nodes at once, rather
	/// than at the end of the frame, so the hierarchy search in FindAttachedNodes cannot link new
	/// nodes to old ones.
	/// </summary>
	public void SampleNodes() {
		// get ragdoll
		ZombieRagdoll ragdollPrefab = zombie.ragdollPrefab;
		if(!ragdollPrefab) {
			return;
		}
		
		// destroy current nodes
		ZombieFireNode[] currentNodes = zombie.GetComponentsInChildren<ZombieFireNode>();
		for(int i = 0; i < currentNodes.Length; i++) {
			DestroyImmediate(currentNodes[i].gameObject);
		}
		
		// create fast access to zombie joints
		Dictionary<string, ZombieJoint> zombieJoints = new Dictionary<string, ZombieJoint>(zombie.joints.Length);
		for(int i = 0; i < zombie.joints.Length; i++) {
			zombieJoints.Add(zombie.joints[i].jointName, zombie.joints[i]);
		}
		
		// create fire nodes for each ragdoll section
		List<ZombieFireNode> nodes = new List<ZombieFireNode>(10);
		// The living body's own collider, handed to each node so a lit node can ignore it.
		Collider ignoreCollider = zombie.GetComponent<Collider>();
		
		for(int i = 0; i < ragdollPrefab.sections.Length; i++) {
			for(int j = 0; j < ragdollPrefab.sections[i].ragdollJoints.Length; j++) {
				Collider c = ragdollPrefab.sections[i].ragdollJoints[j].GetComponent<Collider>();
				// A ragdoll joint gets no node if it has no collider or if the zombie has no joint
				// with its name.
				if(c == null) {
					continue;
				}
				if(!zombieJoints.ContainsKey(ragdollPrefab.sections[i].ragdollJoints[j].jointName)) {
					continue;
				}
				
				GameObject g = new GameObject("fireNode_" + ragdollPrefab.sections[i].ragdollJoints[j].jointName);
				
				ZombieFireNode f = g.AddComponent<ZombieFireNode>();
				f.CreateNode(ragdollPrefab.sections[i].ragdollJoints[j], zombieJoints[ragdollPrefab.sections[i].ragdollJoints[j].jointName].transform, c, ignoreCollider);
				
				
				nodes.Add(f);
			}
		}
		
		// find connected fire nodes
		for(int i = 0; i < nodes.Count; i++) {
			nodes[i].FindAttachedNodes();
		}
		
		// assign sections back to zombie
		fireNodes = nodes.ToArray();
	}
}
