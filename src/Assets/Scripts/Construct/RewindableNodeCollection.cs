/*
 * Forwards turn snapshots and rewinds to each listed node in array order, so one rewindable object
 * manages many nodes.
 */
using UnityEngine;

public class RewindableNodeCollection : RewindableObject
{
	public ConstructNode[] nodes;


	public override bool destroyed
	{
		get
		{
			return gameObject == null;
		}
	}

	public override void StartTurn()
	{
		for(int i = 0; i < nodes.Length; i++)
		{
			nodes[i].StartTurn();
		}
	}

	public override void Rewind()
	{
		for(int i = 0; i < nodes.Length; i++)
		{
			nodes[i].Rewind();
		}
	}
}
