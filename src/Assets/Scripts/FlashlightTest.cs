/*
 * Holds two inspector-set values, distance and cone angle, with no behavior of its own.
 */
using UnityEngine;

public class FlashlightTest : MonoBehaviour
{
	public float distance;
	public float coneAngle;
}
