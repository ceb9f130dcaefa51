/*
 * Keeps the game's persistent progression in static state. Initialize creates one
 * DontDestroyOnLoad component, and it must run before the other statics are used, because it fills
 * them. It loads the level directory and progress from one save file, builds the energy systems,
 * currency items and punch card on top of it, and detects first launch or an upgrade from the
 * stored version number. The component itself ticks energy each frame and saves on pause and quit.
 * FinishLevel records a result, updates score and energy, then saves everything.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Result of a level end as returned by progress.FinishLevel.
/// </summary>
public struct LevelEndData
{
	public bool			firstCompletion;
	public int			attempts;
	public int			foo95Attempts;

	public LevelEndData(bool fC, int a, int f95)
	{
		firstCompletion			= fC;
		attempts				= a;
		foo95Attempts			= f95;
	}
}

public class _TEMP_Progress : MonoBehaviour
{
	public static EnergySystem energy {
		get;
		protected set;
	}
	public static EnergySystem gateEnergy {
		get;
		protected set;
	}
	public static PunchCard punchCard {
		get;
		protected set;
	}
	public static IncrementalCurrencyItem levelContinue {
		get;
		protected set;
	}
	public static CurrencyItem levelRewind {
		get;
		protected set;
	}
	public static CurrencyItem gateSkip {
		get;
		protected set;
	}
	public static SZ3SavedProgressData	progress {
		get;
		protected set;
	}
	public static LevelsDirectory		levelsDirectory {
		get;
		protected set;
	}
	public static bool reviewBribeUsed {
		get;
		protected set;
	}
	public static int lastSeenCurrentLevel {
		get;
		protected set;
	}
	public static bool firstLaunch {
		get;
		protected set;
	}
	public static bool initialized {
		get { return _instance != null; }
	}
	
	public const string							saveFileName			= "VersaillesQueen";
	
	public const string							maxLevelKey				= "maxLevelv1";
	public const string							levelCompleteKey		= "levelComplete_";
	public const string							levelAttemptsKey		= "levelAttempts_";
	public const string							levelFoo90Key			= "levelFoo90_";
	public const string							levelFoo95Key			= "levelFoo95_";
	public const string							applicationVersionKey	= "applicationVersion";
	public const string							reviewBribeUsedKey		= "reviewBribeUsed";
	
	protected static ObfuscatedFile				_saveFile;
	protected static _TEMP_Progress				_instance;
	
	public _TEMP_Progress() {}
	/// <summary>
	/// Advances both energy systems once per frame.
	/// </summary>
	private void Update()
	{
		energy.Update();
		gateEnergy.Update();
	}
	
	/// <summary>
	/// Saving on pause matters on mobile, where a paused app can be ended without OnApplicationQuit
	/// being called.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if( paused )
		{
			Save();
			SZ3Notifications.OnExit();
		}
		else
		{
			SZ3Notifications.OnResume();
		}
	}
	
	private void OnApplicationQuit()
	{
		Save();
		SZ3Notifications.OnExit();
	}
	
	public static void Initialize()
	{
		// Repeated calls do nothing once the component exists.
		if( _instance != null ) { return; }
		
		var go		= new GameObject("_TEMP_Progress");
		_instance	= go.AddComponent<_TEMP_Progress>();
		DontDestroyOnLoad(go);
		
		_saveFile			= new ObfuscatedFile(saveFileName);
		
		// NOTE : Load Levels Directory
		levelsDirectory		= LevelsDirectory.LoadDirectory();
		// A missing key reads -1, which marks first launch. prevVersion then takes the current
		// version, so OnNewAppVersionInstalled does not fire below.
		var prevVersion		= _saveFile.GetFloat(applicationVersionKey, -1f);
		firstLaunch = false;
		if( prevVersion < 0f )
		{
			firstLaunch = true;
			prevVersion		= levelsDirectory.version;
		}
		// The current version is written before loading, so the next launch compares against it.
		_saveFile.SetFloat(applicationVersionKey, levelsDirectory.version);
		
		levelsDirectory.Load(_saveFile, firstLaunch);
		
		// NOTE : Load or create SaveDataObject
		progress		= new SZ3SavedProgressData(prevVersion < 0.405f);
		
		energy			= new EnergySystem(_saveFile, "energy", 5, 1800, progress.gold, 9, "Energy", false);
		gateEnergy		= new EnergySystem(_saveFile, "gateEnergy", 1, 86400, null, 0, "Time until next test level", false);
		levelContinue	= new IncrementalCurrencyItem(progress.gold, 9, 3, "Continue");
		levelRewind		= new CurrencyItem(progress.gold, 6, "Rewind");
		gateSkip		= new CurrencyItem(progress.gold, 9, "Gate Skip");
		punchCard		= new PunchCard( new PunchCardReward[] {
			new PunchCardReward(progress.gold, 1),
			new PunchCardReward(progress.gold, 1),
			new PunchCardReward(progress.gold, 1),
			new PunchCardReward(progress.gold, 1),
			new PunchCardReward(progress.gold, 3),
		}, 3600, _saveFile, "punchCard" );
		reviewBribeUsed	= _saveFile.GetBool(reviewBribeUsedKey, false);
		
		// Only a strictly higher version clears the used flag; the same or a lower version leaves
		// it set.
		if( levelsDirectory.version > prevVersion )
		{
			OnNewAppVersionInstalled();
		}
		
		lastSeenCurrentLevel	= progress.currentLevel;
		progress.onSyncSuccess	+= OnSyncSuccess;
		
		SZ3Notifications.OnResume();
	}
	
	public static void StartLevel(int level)
	{
		// Before Initialize this does nothing.
		if( _instance == null ) { return; }
		
		energy.Use();
	}
	
	/// <summary>
	/// With currentLevel 5, level 4 is both passed and played, while level 5 is played but not
	/// passed.
	/// </summary>
	public static bool GetLevelPassed(int level)
	{
		return progress.currentLevel > level;
	}
	
	public static bool GetLevelPlayed(int level)
	{
		return progress.currentLevel >= level;
	}
	
	public static LevelEndData FinishLevel(int level, int levelId, float levelCompletion, float fooCompletion, float score)
	{
		var data	= progress.FinishLevel(level, levelId, levelCompletion, fooCompletion);
		
		// Score and energy change only on a full run, where both completion values are at least 1.
		if( fooCompletion >= 1f && levelCompletion >= 1f )
		{
			if( !progress.IsCurrentGateLevel(levelId) )
			{
				// The new score is assigned unconditionally; data is submitted only when the value
				// read back is higher than the previous one.
				var previousHighscore	= levelsDirectory.organizedLevels[levelId].score;
				levelsDirectory.organizedLevels[levelId].score	= score;
				if( levelsDirectory.organizedLevels[levelId].score > previousHighscore ) {
					SZ3Dynamo.SubmitPlayerData();
				}

				// A negative level number earns no energy back.
				if( level >= 0 ) {
					energy.Give();
				}
			}
			else
			{
				// Beating the current gate level spends gate energy and still returns energy.
				gateEnergy.Use();
				energy.Give();
			}
		}
		
		Save();
		return data;
	}
	
	/// <summary>
	/// Each subsystem is saved first, and the file itself is flushed last.
	/// </summary>
	public static void Save()
	{
		_saveFile.SetBool(reviewBribeUsedKey, reviewBribeUsed);
		energy.Save();
		gateEnergy.Save();
		levelsDirectory.Save();
		progress.Save();
		punchCard.Save();
		SZ3Facebook.Save();
		_saveFile.Save();
	}
	
	public static bool ReviewBribe()
	{
		// Grants 3 gold at most once, and only once currentLevel is above 4. The flag is cleared
		// again when a newer app version is installed.
		if( reviewBribeUsed || progress.currentLevel <= 4 ) { return false; }
		
		progress.gold.Give(3);
		reviewBribeUsed	= true;
		Save();
		return true;
	}
	
	public static void OnSeenCurrentLevel()
	{
		lastSeenCurrentLevel	= progress.currentLevel;
	}
	
	/// <summary>
	/// After a sync that changed the level, the new level counts as already seen.
	/// </summary>
	protected static void OnSyncSuccess(bool levelChanged)
	{
		if( levelChanged )
		{
			lastSeenCurrentLevel	= progress.currentLevel;
		}
	}
	
	protected static void OnNewAppVersionInstalled()
	{
		reviewBribeUsed	= false;
	}
}
