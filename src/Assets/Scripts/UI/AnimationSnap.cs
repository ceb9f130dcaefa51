/*
 * Defines a MonoBehaviour with no members or behaviour of its own.
 */
using UnityEngine;

public class AnimationSnap : MonoBehaviour
{
}
