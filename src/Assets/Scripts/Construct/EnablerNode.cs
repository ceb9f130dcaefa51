/*
 * Sets nodeEnabled to enabledValue on each target node before chaining, so attached nodes already
 * see the new state.
 */
using UnityEngine;

public class EnablerNode : ConstructNode
{

	public ConstructNode[] enabledNodes;
	public bool enabledValue = true;

	
	protected override void OnActivated()
	{
		for(int i = 0; i < enabledNodes.Length; i++)
		{
			enabledNodes[i].nodeEnabled = enabledValue;
		}

		base.OnActivated();
	}
}
