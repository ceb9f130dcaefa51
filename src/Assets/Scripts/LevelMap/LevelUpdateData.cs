/*
 * Version and difficulty modifier for one level, stored as ushort id, ushort version and float
 * modifier.
 */
using System.IO;

public class LevelUpdateData
{
	// PROPERTIES
	public int levelId { get; protected set; }
	public int version { get; protected set; }
	public float difficultyModifier { get; protected set; }

	// CONSTRUCTOR
	public LevelUpdateData(int id, int v, float mod)
	{
		levelId = id;
		version = v;
		difficultyModifier = mod;
	}

	public LevelUpdateData(int id, BinaryReader reader)
	{
		levelId = id;
		version = reader.ReadUInt16();
		difficultyModifier = reader.ReadSingle();
	}

	/// <summary>
	/// Both fields are read even when ignored so the stream stays on the next record; only a
	/// strictly higher version replaces them.
	/// </summary>
	public void UpdateData(BinaryReader reader)
	{
		int v = reader.ReadUInt16();
		float mod = reader.ReadSingle();
		
		if(v > version)
		{
			version = v;
			difficultyModifier = mod;
		}
	}

	public void WriteData(BinaryWriter writer)
	{
		writer.Write((ushort) levelId);
		writer.Write((ushort) version);
		writer.Write(difficultyModifier);
	}
}
