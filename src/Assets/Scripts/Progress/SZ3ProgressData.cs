/*
 * Shared progress state and its key names, loaded from and written to a SaveFile. InitializeValues
 * reads each value with a default, SaveValues writes them back, and CopyFrom copies them between
 * instances; subclasses choose which file each call targets.
 */
using UnityEngine;

public abstract class SZ3ProgressData
{
	// CONSTANTS
	public const string currentLevelKey = "currentLevel";
	public const string currentGateLevelKey = "currentGateLevel";

	public const string unlockedRewindKey = "unlockedRewind";
	public const string unlockedContinueKey = "unlockedContinue";

	public const string usedRefillKey = "usedRefill";

	public const string goldKey = "gold";

	public const string extraMovesPowerupKey = "extraMovesPowerup";
	public const string nukePowerupKey = "nukePowerup";
	public const string doublePowerupKey = "doublePowerup";
	public const string explosionHelperKey = "explosionHelper";
	public const string replaceHelperKey = "replaceHelper";
	public const string doubleHelperKey = "doubleHelper";

	public const string attemptsKey = "attempts";
	public const string foo95AttemptsKey = "foo95Attempts";
	/// <summary>
	/// Prefix; a level id is appended to form each score key.
	/// </summary>
	public const string levelScoreKey = "levelScore_";

	public const string deviceIdKey = "deviceId";

	// PROPERTIES
	public int currentLevel { get; protected set; }
	public int currentGateLevel { get; protected set; }

	public bool unlockedRewind { get; protected set; }
	public bool unlockedContinue { get; protected set; }

	public bool usedRefill { get; protected set; }

	public int attempts { get; protected set; }
	public int foo95Attempts { get; protected set; }

	/// <summary>
	/// Read from file but not copied by CopyFrom; SaveValues writes the active device id in its
	/// place.
	/// </summary>
	public string deviceId { get; protected set; }

	public Currency gold { get; protected set; }
	



	/// <summary>
	/// Gold is copied into the existing Currency object rather than replacing it.
	/// </summary>
	public virtual void CopyFrom(SZ3ProgressData data)
	{
		this.currentLevel = data.currentLevel;
		this.currentGateLevel = data.currentGateLevel;

		this.unlockedRewind = data.unlockedRewind;
		this.unlockedContinue = data.unlockedContinue;
		this.usedRefill = data.usedRefill;

		this.attempts = data.attempts;
		this.foo95Attempts = data.foo95Attempts;

		this.gold.CopyFrom(data.gold);
	}




	protected virtual void InitializeValues(SaveFile file)
	{
		this.currentLevel = file.GetInt(currentLevelKey, 0);
		// -1 is the default; a negative gate level means there is no current gate level.
		this.currentGateLevel = file.GetInt(currentGateLevelKey, -1);

		this.unlockedRewind = file.GetBool(unlockedRewindKey, false);
		this.unlockedContinue = file.GetBool(unlockedContinueKey, false);
		this.usedRefill = file.GetBool(usedRefillKey, false);

		// The Currency is built on the first load and only reloaded afterwards, so the same
		// instance persists.
		if(this.gold == null)
			this.gold = new Currency(file, goldKey, 50, "Gold Bars");
		else 
			this.gold.Reload(file);

		this.attempts = file.GetInt(attemptsKey, 0);
		this.foo95Attempts = file.GetInt(foo95AttemptsKey, 0);

		this.deviceId = file.GetString(deviceIdKey, string.Empty);
	}

	protected virtual void SaveValues(SaveFile file)
	{
		file.SetInt(currentLevelKey, this.currentLevel);
		file.SetInt(currentGateLevelKey, this.currentGateLevel);

		file.SetBool(unlockedRewindKey, this.unlockedRewind);
		file.SetBool(unlockedContinueKey, this.unlockedContinue);
		file.SetBool(usedRefillKey, this.usedRefill);

		file.SetInt(attemptsKey, this.attempts);
		file.SetInt(foo95AttemptsKey, this.foo95Attempts);

		// Always the active device id, not the loaded deviceId, so a save marks this device as the
		// writer.
		file.SetString(deviceIdKey, SZ3SavedProgressData.activeDeviceId);

		this.gold.Save(file);
	}
}
