/*
 * Base for activatable scene nodes. Activate checks the enabled flag and the use limit, counts the
 * use, and runs OnActivated either at once or after activateDelay. OnActivated then activates each
 * attached node, which forms chains. StartTurn snapshots the use count and enabled flag, and
 * Rewind restores them.
 */
using System.Collections;
using UnityEngine;

public abstract class ConstructNode : MonoBehaviour 
{
	/// <summary>
	/// Only a positive value limits uses, so with 3 the fourth activation is rejected, while the
	/// default of -1, or 0, means unlimited.
	/// </summary>
	public int useCount = -1;
	public float activateDelay;

	public bool defaultEnabled = true;

	[HideInInspector]
	public bool nodeEnabled;

	public ConstructNode[] attachedNodes;

	protected int _uses;
	protected int _usesLastTurn;

	protected bool _nodeEnabledLastTurn;


	protected virtual void Awake()
	{
		nodeEnabled = defaultEnabled;
	}


	public virtual void Activate()
	{
		if(nodeEnabled == false)
		{
			return;
		}

		if(useCount > 0)
		{
			if(_uses >= useCount)
			{
				return;
			}
		}

		_uses++;

		if(activateDelay > 0.0f)
		{
			StartCoroutine(DelayedActivate());
		}
		else
		{
			OnActivated();
		}
	}

	public virtual void StartTurn()
	{
		_usesLastTurn = _uses;
		_nodeEnabledLastTurn = nodeEnabled;
	}


	public virtual void Rewind()
	{
		_uses = _usesLastTurn;
		nodeEnabled = _nodeEnabledLastTurn;
	}


	protected virtual void OnActivated()
	{
		ActivateAttachedNodes();
	}


	protected virtual void ActivateAttachedNodes()
	{
		for(int i = 0; i < attachedNodes.Length; i++)
		{
			attachedNodes[i].Activate();
		}
	}
	
	
	protected virtual IEnumerator DelayedActivate()
	{
		yield return new WaitForSeconds(activateDelay);
		
		OnActivated();
	}

}
