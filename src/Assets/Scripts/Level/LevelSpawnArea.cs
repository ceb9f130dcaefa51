/*
 * Per-area list of firing point indexes taken from an area's first permutation, written as a byte
 * count followed by Int32 values.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelSpawnArea
{
	public int[] firingPoints;

	public LevelSpawnArea(LevelArea a)
	{
		FiringPoint[] points = a.permutations[0].firingPoints;

		firingPoints = new int[points.Length];

		for (int i = 0; i < points.Length; i++)
		{
			firingPoints[i] = points[i].index;
		}
	}

	public LevelSpawnArea(BinaryReader reader)
	{
		firingPoints = new int[reader.ReadByte()];

		for (int i = 0; i < firingPoints.Length; i++)
		{
			firingPoints[i] = reader.ReadInt32();
		}
	}

	/// <summary>
	/// Always empty, so LevelSpawnManager.LoadWeights builds file names with no permutation suffix.
	/// </summary>
	public string name
	{
		get
		{
			return string.Empty;
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write((byte)firingPoints.Length);

		for (int i = 0; i < firingPoints.Length; i++)
		{
			writer.Write(firingPoints[i]);
		}

	}
}
