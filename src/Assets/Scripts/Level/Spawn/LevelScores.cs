using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level scores backed by a local save file.
/// </summary>
public class LevelScores : SZ3PlayerScores
{
	public const string scoreKey = "score_"; //key for saving single level scores.
	public const string useLevelIndexSaveKey = "useLevelIndex"; //used to determine if a user has already updated from an old save file
	
	/// <summary>
	/// The file to read and write individual scores from.
	/// </summary>
	protected ObfuscatedFile _saveFile;

	/// <summary>
	/// Loads individual scores from a save file.
	/// </summary>
	/// <param name="name">File name to load from.</param>
	/// <param name="v">Overall version.</param>
	/// <param name="levels">Native levels in the loaded directory.</param>
	/// <param name="singleLevels">Single levels in the loaded directory.</param>
	public LevelScores(string name, float v, LevelInfo[] levels, LevelInfo[] singleLevels)
	{
		version = v;
		_saveFile = new ObfuscatedFile(name);
		// Capacity hint only; single levels are added too.
		levelScores = new Dictionary<int, float>(levels.Length);
		
		// Runs before usesLevelIndices is read below; the saved flag marks a file already
		// converted to index keys.
		if(_saveFile.GetBool(useLevelIndexSaveKey, false))
		{
			levelScores.Add(useLevelIndexKey, 0);
		}
		
		bool usesIndices = usesLevelIndices;
		for(int i=0; i<levels.Length; i++)
		{
			// Negative ids are never stored.
			if(levels[i].levelId < 0)
			{
				continue;
			}
			// Converted saves key main levels by array position and single levels by
			// singleLevelPrefix + levelId; old saves key both by levelId.
			int index = usesIndices?i:levels[i].levelId;
			float score = _saveFile.GetFloat(scoreKey + index, -1);
			// Missing keys read as -1; zero and negative scores are dropped.
			if(score <= 0)
			{
				continue;
			}
			levelScores.Add(index, score);
		}

		for(int i=0; i<singleLevels.Length; i++)
		{
			if(singleLevels[i].levelId < 0)
			{
				continue;
			}
			int index = usesIndices?singleLevelPrefix + singleLevels[i].levelId:singleLevels[i].levelId;
			float score = _saveFile.GetFloat(scoreKey + index, -1);
			if(score <= 0)
			{
				continue;
			}
			levelScores.Add(index, score);
		}

		if(!usesIndices)
		{
			// Old saves are rewritten once to the index keys.
			Convert(levels, singleLevels);
		}
	}

	/// <summary>
	/// Gets and sets a score based off LevelInfo.
	/// </summary>
	public float this[LevelInfo l]
	{
		get
		{
			return base[l];
		}
		set
		{
			if(l.levelId < 0)
			{
				return;
			}
			// Main levels key by position, others by singleLevelPrefix + levelId, matching the
			// constructor's converted layout.
			int index = l.index>=0?l.index:singleLevelPrefix + l.levelId;
			if(!levelScores.ContainsKey(index))
			{
				levelScores.Add(index, value);
				return;
			}
			
			// Scores only rise: writing 0.8 over 1.1 is ignored.
			if(value <= levelScores[index])
			{
				return;
			}
			
			levelScores[index] = value;
		}		
	}
	
	/// <summary>
	/// Performs score conversion if using an old save file.
	/// </summary>
	public override void Convert(LevelInfo[] levels, LevelInfo[] singleLevels)
	{
		if(usesLevelIndices)
		{
			return;
		}
		base.Convert(levels, singleLevels);
		Debug.Log("CONVERTING LOCAL FILE");
		// Clearing drops the old id-keyed entries before Save writes the converted keys with the
		// flag set.
		_saveFile.Clear();
		_saveFile.SetBool(useLevelIndexSaveKey, true);
		Save();
	}
	
	/// <summary>
	/// Takes another SZ3PlayerScores and merges it with this.
	/// </summary>
	public void Merge(SZ3PlayerScores scores)
	{
		if(scores.levelScores == null)
		{
			return;
		}
		foreach(KeyValuePair<int, float> pair in scores.levelScores)
		{
			if(!levelScores.ContainsKey(pair.Key))
			{
				levelScores.Add(pair.Key, pair.Value);
				continue;
			}
			// For each key the higher score wins.
			if(pair.Value <= levelScores[pair.Key])
			{
				continue;
			}
			levelScores[pair.Key] = pair.Value;
		}
		Save();
	}
	
	/// <summary>
	/// Saves this object to an ObfuscatedFile.
	/// </summary>
	public void Save()
	{
		foreach(KeyValuePair<int, float> pair in levelScores)
		{
			_saveFile.SetFloat(scoreKey + pair.Key, pair.Value);
		}
		_saveFile.Save();
	}
	
	/// <summary>
	/// Sets the id of this object.
	/// </summary>
	/// <param name="i">The id.</param>
	public void SetId(string i)
	{
		id = i;
	}
}
