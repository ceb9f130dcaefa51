/*
 * Weight maps either goal or progress fraction through an AnimationCurve. SpawnWeights bundles
 * several such weights plus a reclaimed value, loaded by name from Resources under SpawnSettings/.
 */
using UnityEngine;

[System.Serializable]
public class Weight
{
	public WeightInterpolation interpolation;
	public WeightType type;
	public AnimationCurve curve;
	
	public Weight()
	{
		interpolation = WeightInterpolation.CONSTANT;
		type = WeightType.GOALS;
		// The default curve is flat at zero, so a new Weight returns 0 for any input.
		curve = AnimationCurve.Linear(0, 0, 1, 0);
	}
	
	public float GetWeight(float goals, float progress)
	{
		switch (type)
		{
			// GOALS reads the curve at goals; PROGRESS and any other type read it at progress.
			case WeightType.GOALS: return curve.Evaluate(goals);
			case WeightType.PROGRESS: return curve.Evaluate(progress);
			default: return curve.Evaluate(progress);
		}
	}
}

public class SpawnWeights : ScriptableObject
{
	public const string weightsDirectory = "SpawnSettings/";
	
	public Weight needed;
	public Weight total;
	public Weight difficultyBias;
	public Weight difficultyWeight;
	public Weight difficultyNeededBias;
	public float reclaimed;
	
	public static SpawnWeights LoadWeights(string n)
	{
		// A null or empty name returns null without a Resources lookup.
		if (string.IsNullOrEmpty(n))
		{
			return null;
		}
		
		string path = weightsDirectory + n;
		return Resources.Load(path) as SpawnWeights;
	}
}
