/*
 * Empty ScriptableObject type with no fields or behaviour of its own.
 */
using UnityEngine;

public class RadioPowerup : ScriptableObject
{
}
