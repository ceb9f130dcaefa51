/*
 * Progress values built from the synced dataset with each conflicting key replaced by its remote
 * value, held in an UnsavedFile. Merge folds the local progress into them when the two do not
 * disagree in direction, and Resolve turns the file's values back into one record per conflict.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon.CognitoSync.SyncManager;

public class SZ3ConflictProgressData : SZ3ProgressData
{
	protected UnsavedFile _file;
	protected List<SyncConflict> _conflicts;


	public SZ3ConflictProgressData(Dictionary<string, string> d, List<SyncConflict> cons)
	{
		_conflicts = cons;

		// A copy, so overlaying remote values leaves the caller's dictionary unchanged.
		Dictionary<string, string> map = new Dictionary<string, string>(d);

		for(int u = 0; u < _conflicts.Count; u++)
		{
			map[_conflicts[u].Key] = _conflicts[u].RemoteRecord.Value;
		}

		_file = new UnsavedFile(map);

		InitializeValues(_file);
	}



	public override void CopyFrom(SZ3ProgressData data)
	{
		base.CopyFrom(data);

		SaveValues(_file);
	}

	public bool Merge(SZ3ProgressData data)
	{
		this.deviceId = SZ3SavedProgressData.activeDeviceId;

		// Level scores are reloaded from the merged file into the shared level directory; negative
		// ids are skipped.
		for(int u = 0; u < _TEMP_Progress.levelsDirectory.levels.Length; u++)
		{
			if(_TEMP_Progress.levelsDirectory.levels[u].levelId < 0)
				continue;

			_TEMP_Progress.levelsDirectory.levels[u].score = this._file.GetFloat(SZ3ProgressData.levelScoreKey + _TEMP_Progress.levelsDirectory.levels[u].levelId, 0f);
		}

		for(int u = 0; u < _TEMP_Progress.levelsDirectory.singleLevels.Length; u++)
		{
			if(_TEMP_Progress.levelsDirectory.singleLevels[u].levelId < 0)
				continue;

			_TEMP_Progress.levelsDirectory.singleLevels[u].score = this._file.GetFloat(SZ3ProgressData.levelScoreKey + _TEMP_Progress.levelsDirectory.singleLevels[u].levelId, 0f);
		}

		bool isNewer = false;
		bool isOlder = false;

		isNewer |= data.currentLevel > currentLevel;
		isOlder |= data.currentLevel < currentLevel;

		isNewer |= data.gold.amount > gold.amount;
		isOlder |= data.gold.amount < gold.amount;

		// Local ahead on one of level or gold and behind on the other cannot be merged. Example:
		// remote level 5 with 100 gold and local level 6 with 80 gold sets both flags and returns
		// false.
		if(isNewer && isOlder)
		{
			return false;
		}

		if(data.currentLevel > currentLevel)
		{
			this.attempts = data.attempts;
			this.foo95Attempts = data.foo95Attempts;

			currentGateLevel = data.currentGateLevel;
		}
		else if(data.currentLevel == currentLevel)
		{
			this.attempts = Mathf.Max(data.attempts, this.attempts);
			this.foo95Attempts = Mathf.Max(data.foo95Attempts, this.foo95Attempts);

			// A negative gate level on either side wins over any count.
			if(this.currentGateLevel < 0 || data.currentGateLevel < 0)
			{
				this.currentGateLevel = -1;
			}
			else
			{
				currentGateLevel = Mathf.Max(data.currentGateLevel, this.currentGateLevel);
			}
		}

		if(isNewer)
		{
			this.currentLevel = data.currentLevel;
			this.gold.CopyFrom(data.gold);
		}


		this.SaveValues(_file);

		return true;
	}

	public List<Record> Resolve()
	{
		List<Record> list = new List<Record>(_conflicts.Count);

		for(int u = 0; u < _conflicts.Count; u++)
		{
			list.Add(_conflicts[u].ResolveWithValue(_file.GetString(_conflicts[u].Key, null)));
		}

		return list;
	}
}
