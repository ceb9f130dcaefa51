/*
 * Tags a living zombie's bone with the name that ragdoll joints and fire nodes match on.
 */
using UnityEngine;

public class ZombieJoint : MonoBehaviour {
	public string jointName;
}
