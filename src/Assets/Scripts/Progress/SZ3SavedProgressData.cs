/*
 * Progress kept in two stores: a local file and a synced dataset. Gameplay changes are written to
 * the local file, and Synchronize copies the values into the dataset and starts a sync. On success
 * the synced values replace local ones and are saved locally; on conflict a
 * SZ3ConflictProgressData is merged or handed to listeners, and a pending one blocks further
 * syncs.
 */
using UnityEngine;
using System.Collections.Generic;

using Amazon.CognitoSync.SyncManager;





public class SZ3SavedProgressData : SZ3ProgressData
{
	// CONSTANTS
	public const string fileName = "progress";
	public const string fileNameSmall = "progress_small";

	// CALLBACK
	public event System.Action onSyncBegin;
	public event System.Action<bool> onSyncSuccess;
	public event System.Action onSyncFailure;
	public event System.Action<SZ3ConflictProgressData> onSyncConflict;


	public event System.Action onCurrentLevelChanged;

	// PROPERTIES
	public static string activeDeviceId;

	public bool hasBeenSynced { get; protected set; }

	protected ObfuscatedSyncFile _file;
	protected ObfuscatedFile _localFile;

	/// <summary>
	/// When set, the next Synchronize skips writing values into the synced file; Synchronize clears
	/// it.
	/// </summary>
	protected bool dontSaveOnSync;

	// CONFLICT DETECTION
	protected SZ3ConflictProgressData _conflict;

	// CONSTRUCTOR
	public SZ3SavedProgressData(bool loadFromSync = false)
	{
		SZ3SavedProgressData.activeDeviceId = SystemInfo.deviceUniqueIdentifier;

		// Uses the older dataset name only when just that one exists; OnSyncSuccess later moves
		// the values to the new name.
		if(!GRCognito.DatasetExists(fileNameSmall) && GRCognito.DatasetExists(fileName))
		{
			Debug.Log("FOUND OLD PROGRESS FILE WITH NO NEW PROGRESS FILE");
			_file = new ObfuscatedSyncFile(fileName, OnSyncSuccess, OnSyncFailure, OnSyncConflict);
		}
		else
		{
			_file = new ObfuscatedSyncFile(fileNameSmall, OnSyncSuccess, OnSyncFailure, OnSyncConflict);
		}


		_localFile = new ObfuscatedFile(fileName);

		GRCognito.onRefreshCreds += this.Synchronize;

		dontSaveOnSync = false;

		if(!loadFromSync)
		{
			InitializeValues(_localFile);
		}
		else
		{
			// Synced values are loaded and saved locally; at level 0 the next sync leaves the
			// synced file unwritten.
			InitializeValues(_file);
			Save();

			if(currentLevel == 0)
			{
				dontSaveOnSync = true;
			}
		}

		this.gold.onAmountChanged += OnGoldChanged;

		if(currentLevel == 0)
		{
			SaveValues(_file);
		}
	}


	public void Synchronize()
	{
		if(!GRCognito.available)
			return;

		// A pending conflict blocks syncing until OnSyncConflict resolves and clears it.
		if(_conflict != null)
			return;

		if(this.onSyncBegin != null)
			this.onSyncBegin();

		if(!dontSaveOnSync)
		{
			SaveValues(_file);
		}

		dontSaveOnSync = false;

		Debug.Log("Begin Sync");

		_file.Synchronize();
	}

	/// <summary>
	/// Gate levels (negative levelNumber) must belong to the current gate; numbered levels below
	/// currentLevel are rejected with no attempts counted.
	/// </summary>
	public LevelEndData FinishLevel(int levelNumber, int levelId, float levelCompletion, float fooCompletion)
	{
		// check correct level
		if(levelNumber < 0 ? !IsCurrentGateLevel(levelId) : levelNumber < this.currentLevel)
		{
			return new LevelEndData(false, 0, 0);
		}

		if(levelCompletion > 0.5f)
		{
			attempts++;

			if(fooCompletion >= 0.95f)
			{
				foo95Attempts++;
			}
		}

		// Counts are captured before a completion resets them, so the result reports the finishing
		// attempt.
		int att = attempts;
		int f95Att = foo95Attempts;

		bool completed = fooCompletion >= 1f && levelCompletion >= 1f;

		// update next level
		if(completed)
		{
			if(levelNumber >= 0)
			{
				currentLevel = levelNumber + 1;

				// Reaching a level that has a gate switches to gate mode at gate level 0.
				if(_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(currentLevel))
				{
					levelNumber = -1;
					currentGateLevel = 0;
				}
			}
			else
				currentGateLevel++;
			
			// Three completed gate levels unlock the gate: entering sets 0, each completion adds
			// one, and the third makes 3, which becomes -1.
			if(levelNumber < 0 && currentGateLevel >= 3)
			{
				currentGateLevel = -1;
				SZ3Analytics.GateUnlockedEvent(currentLevel, "played_levels");
			}
			
			attempts = 0;
			foo95Attempts = 0;
		}

		SaveValues(_localFile);


		if(completed)
		{
			if(onCurrentLevelChanged != null)
				onCurrentLevelChanged();

			Synchronize();
		}

		return new LevelEndData(completed, att, f95Att);
	}


	
	// a level of the gate being played (daily levels have index -1 too)
	public bool IsCurrentGateLevel(int levelId)
	{
		if(currentGateLevel < 0)
			return false;

		// Assumes a gate exists for currentLevel whenever currentGateLevel is not negative.
		GateInfo gate = _TEMP_Progress.levelsDirectory.organizedGates[currentLevel];
		return levelId == gate.level0.levelId || levelId == gate.level1.levelId || levelId == gate.level2.levelId;
	}

	// ACTIONS
	public void PassCurrentGate(string unlockType)
	{
		if(!_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(currentLevel))
		{
			Debug.Log("no current gate");
			return;
		}

		SZ3Analytics.GateUnlockedEvent(currentLevel, unlockType);

		this.currentGateLevel = -1;

		SaveValues(_localFile);

		this.Synchronize();

		if(this.onCurrentLevelChanged != null)
			this.onCurrentLevelChanged();
	}

	public void UnlockAll()
	{
		// Neither unlock method saves; the change persists only with a later save.
		this.currentLevel = 1000;
	}

	public void UnlockToLevel(int level)
	{
		this.currentLevel = level;
	}

	public void UseRewind()
	{
		unlockedRewind = true;

		this.SaveValues(_localFile);
	}
	public void UseContinue()
	{
		unlockedContinue = true;

		this.SaveValues(_localFile);
	}
	public void UseRefill()
	{
		usedRefill = true;

		this.SaveValues(_localFile);
	}




	/// <summary>
	/// keepLocal copies local values into the pending conflict data; otherwise it keeps the
	/// remote-overlaid values. Since _conflict is still set, OnSyncConflict resolves with them if
	/// it runs during the following sync.
	/// </summary>
	public void ResolveSyncConflict(bool keepLocal)
	{
		if(_conflict == null)
			return;

		if(keepLocal)
		{
			_conflict.CopyFrom(this);
		}

		Debug.Log("Resolved Sync Conflict");

		_file.Synchronize();
	}
	
	public void Save()
	{
		this.SaveValues(_localFile);
	}

	protected void OnGoldChanged(int amount)
	{
		this.Save();
		this.Synchronize();

		// Negative amounts go to GoldSink as their magnitude, others to GoldSource.
		if(amount < 0)
		{
			SZ3Achievements.GoldSink((uint) -amount);
		}
		else
		{
			SZ3Achievements.GoldSource((uint) amount);
		}
	}

	protected override void InitializeValues(SaveFile file)
	{
		base.InitializeValues(file);
	}

	protected override void SaveValues(SaveFile file)
	{
		base.SaveValues(file);

		// Only the local file is flushed to disk here; the synced file is pushed by Synchronize.
		if(file == _localFile)
		{
			_localFile.Save();
		}
	}


	protected void OnSyncSuccess()
	{
		Debug.Log("Sync Success");

		// Level and gate values are compared before the synced values overwrite local state, to
		// tell listeners whether progress changed.
		int oldLevel = _localFile.GetInt(SZ3ProgressData.currentLevelKey, 0);
		int newLevel = _file.GetInt(SZ3ProgressData.currentLevelKey, 0);

		int oldGateLevel = _localFile.GetInt(SZ3ProgressData.currentGateLevelKey, 0);
		int newGateLevel = _file.GetInt(SZ3ProgressData.currentGateLevelKey, 0);

		bool changed = oldLevel != newLevel || oldGateLevel != newGateLevel;

		this.InitializeValues(_file);
		this.SaveValues(_localFile);

		Debug.Log("Initialized and Saved Values");
		Debug.Log(_file);

		// Migration: values go into a new dataset under the new name and sync again; callbacks
		// wait for that sync's result.
		if(_file.name == fileName)
		{
			Debug.Log("USING OLD FILE NAME, UPDATING TO NEW ONE");
			_file = new ObfuscatedSyncFile(fileNameSmall, OnSyncSuccess, OnSyncFailure, OnSyncConflict);
			this.SaveValues(_file);
			_file.Synchronize();
			return;
		}

		hasBeenSynced = true;

		Debug.Log("Callbacks");

		if(this.onSyncSuccess != null)
		{
			Debug.Log("Sync Success Non-Null");
			this.onSyncSuccess(changed);
		}


		if(changed)
		{
			if(onCurrentLevelChanged != null)
				onCurrentLevelChanged();
		}
	}

	protected void OnSyncFailure()
	{
		Debug.Log("Sync Failure");

		if(this.onSyncFailure != null)
			this.onSyncFailure();
	}

	protected bool OnSyncConflict(List<SyncConflict> conflicts)
	{
		Debug.Log("Sync Conflict");

		if(_conflict == null)
		{
			_conflict = new SZ3ConflictProgressData(_file.GetValues(), conflicts);

			// A conflict whose stored device id is this device, after a successful sync, takes the
			// local values outright.
			if(_conflict.deviceId == SZ3SavedProgressData.activeDeviceId && hasBeenSynced)
			{
				Debug.Log("Illegit Conflict Taking Local");
				Debug.Log(_conflict.deviceId);
				Debug.Log(SZ3SavedProgressData.activeDeviceId);
				_conflict.CopyFrom(this);
			}
			else if(!_conflict.Merge(this))
			{
				// If the merge fails, _conflict stays set, which blocks Synchronize, listeners
				// receive it, and false is returned without calling Resolve.
				Debug.Log("Conflict Callback");

				if(onSyncConflict != null)
					onSyncConflict(_conflict);

				return false;
			}
		}

		// Reached on merge, local override, or a later call with _conflict already set.
		_file.Resolve(_conflict.Resolve());

		_conflict = null;

		return true;
	}
}
