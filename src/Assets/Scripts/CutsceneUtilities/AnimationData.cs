/*
 * Asset pairing a clip name with per-foot curves and a speed divisor.
 */
using UnityEngine;

public class AnimationData : ScriptableObject
{
	public string clipName;
	
	public AnimationCurve leftFoot;
	public AnimationCurve rightFoot;
	
	public float speed = 1f;
}
