/*
 * Activates itself in Start, subject to the usual enabled and use-count checks.
 */
using UnityEngine;

public class AutoActivationNode : ConstructNode {

	void Start () 
	{
		Activate();	
	}
}
