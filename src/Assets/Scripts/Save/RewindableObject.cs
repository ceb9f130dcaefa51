/*
 * MonoBehaviour base for IRewindable objects; subclasses define destroyed, StartTurn and Rewind.
 */
using UnityEngine;

public abstract class RewindableObject : MonoBehaviour, IRewindable
{
    public abstract bool destroyed { get; }

    public abstract void StartTurn();
    public abstract void Rewind();
}
