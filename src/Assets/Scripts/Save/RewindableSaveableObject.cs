/*
 * SaveableObject base that adds IRewindable, so subclasses implement saving together with
 * destroyed, StartTurn and Rewind.
 */
using UnityEngine;

public abstract class RewindableSaveableObject : SaveableObject, IRewindable
{
    public abstract bool destroyed { get; }

    public abstract void StartTurn();
    public abstract void Rewind();
}
