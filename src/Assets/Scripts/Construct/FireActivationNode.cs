/*
 * Adds nothing to ConstructNode and acts only through the inherited behaviour.
 */
using UnityEngine;

public class FireActivationNode : ConstructNode
{
	

}
