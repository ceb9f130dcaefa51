using UnityEngine;
using System;

/// <summary>
/// Defines the play screen.
/// </summary>
[Serializable]
public class PlayScreen
{
}
