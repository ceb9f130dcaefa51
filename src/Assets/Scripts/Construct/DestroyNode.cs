/*
 * Deactivates its GameObject on activation without calling the base, so attached nodes are not
 * chained. Rewind restores the active state recorded at StartTurn.
 */
using UnityEngine;

public class DestroyNode : ConstructNode 
{

	protected bool _activeLastTurn;


	public override void StartTurn()
	{
		base.StartTurn();

		_activeLastTurn = gameObject.activeSelf;
	}


	public override void Rewind()
	{
		base.Rewind();

		if(_activeLastTurn == gameObject.activeSelf)
		{
			return;
		}

		gameObject.SetActive(_activeLastTurn);
	}


	protected override void OnActivated()
	{
		gameObject.SetActive(false);
	}
}
