/*
 * A MonoBehaviour with no members of its own.
 */
using UnityEngine;

public class PhysicsRewindNode : MonoBehaviour 
{

}
