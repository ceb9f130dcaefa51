/*
 * Runs one level from setup to scoring. Initialize builds the grid, path, goals, HUD, zombie lists
 * and per-segment physics objects, and DoInitialize places the character and camera and spawns the
 * first zombies. Each shot goes FireBullet, then the CheckEndOfTurn coroutine, OnFireFinished,
 * DoSpawn, counter collection, OnCollectCounters, OnCountGoals and finally PrepareNextTurn, which
 * gives control back. Rewind undoes a shot using the lastTurn fields saved by FireBullet plus the
 * rewindable objects. The zombie grid and the ordered, killed and spawned lists are shared by all
 * these steps, and LogLevelEvent records the result once, guarded by _eventLogged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Shots given after a lost level: Continue caps this at totalShots, while DoFinishGame assigns
	/// it directly before the prompt.
	/// </summary>
	public const int CONTINUE_SHOTS = 2;
	
	// data
	protected LevelData _data;
	protected LevelItemSettings _itemSettings;
	
	// hud
	[HideInInspector]
	public _TEMP_Hud hud;
	
	// data
	protected string _levelName;
	protected int _levelVersion;
	protected int _levelIndex;
	protected int _levelId;
	protected float _startTime;
	/// <summary>
	/// Zombies indexed by their grid point x,y; OnKillZombie empties a cell, Rewind refills it and
	/// OnFinishRewind clears cells of recycled spawns.
	/// </summary>
	protected Zombie[,] _zombies;
	/// <summary>
	/// Living zombies in insertion order; FireBullet recycles and removes those left of the
	/// character, and LateUpdate walks this list every frame.
	/// </summary>
	protected List<Zombie> _orderedZombies;
	/// <summary>
	/// Zombies killed during the current turn only, because FireBullet releases their ragdolls and
	/// clears the list; Rewind revives everything still in it.
	/// </summary>
	protected GRList<Zombie> _killedZombies;
	/// <summary>
	/// Filled through SpawnSectionZombies and cleared at the start of FireBullet, so after a shot
	/// it holds zombies spawned since that shot, which OnFinishRewind recycles.
	/// </summary>
	protected GRList<Zombie> _spawnedZombies;
	/// <summary>
	/// Ragdolls of killed zombies, oldest first; DoManageRagdolls fades the oldest active ones to
	/// respect the quality limit.
	/// </summary>
	protected GRList<ZombieRagdoll> _zombieRagdolls;
	/// <summary>
	/// One array of spawned items per level goal, at the same index as levelGoals.
	/// </summary>
	protected LevelGoalItem[][] _levelGoalItems;
	/// <summary>
	/// Physics objects bucketed by grid segment index; each object sits in exactly one bucket, the
	/// first segment its renderer bounds touch.
	/// </summary>
	protected LevelPhysicsObject[][] _physicsObjects;
	/// <summary>
	/// Physics objects in the active window of segments; starts as three segments from the starting
	/// area, grows as areas advance and shrinks in OnFinishMove.
	/// </summary>
	protected List<LevelPhysicsObject> _currentPhysicsObjects;
	protected List<IRewindable> _rewindableObjects;
	/// <summary>
	/// Last fired bullet; LateUpdate clears targeting when it is gone or has left its path.
	/// </summary>
	protected Bullet _pathBullet;
	/// <summary>
	/// Running count of zombies recycled behind the character, handed to the spawn manager on every
	/// spawn.
	/// </summary>
	protected int _reclaimedZombies;
	protected int _killedZombieCount;
	/// <summary>
	/// Value of rampage when the shot was fired, so Rewind can restore it and revert the HUD goals.
	/// </summary>
	protected bool _lastTurnRampage;
	protected ScreenBounds _screenBounds;
	protected Transform _cameraParent;
	protected ActiveTutorial _currentTutorial;
	protected PowerupBoxSettings _boxSettings;
	protected bool _initialized;
	protected int _continueCount;
	protected int _rewindCount;
	/// <summary>
	/// OnFinishMove is called by both the HUD counter collection and the camera animation; it only
	/// proceeds on the second call.
	/// </summary>
	protected int _finishMoveCounter;
	/// <summary>
	/// Makes LogLevelEvent run once; OnDestroy uses it to log an unfinished level as quit.
	/// </summary>
	protected bool _eventLogged;
	
	// public
	public static bool rampage { get; protected set; }
	/// <summary>
	/// These properties forward to _data, so they are only valid after Initialize has assigned it.
	/// </summary>
	public Grid grid { // grid
		get {
			return _data.grid;
		}
		set {
			_data.grid = value;
		}
	}
	public LevelSpawnManager spawnManager { // zombie spawner
		get {
			return _data.spawnManager;
		}
	}
	public ZombieGoal[] zombieGoals {
		get {
			return _data.spawnManager.zombieGoals;
		}
	}
	public LevelGoal[] levelGoals {
		get {
			return _data.levelGoals;
		}
		set {
			_data.levelGoals = value;
		}
	}
	public PlayerPath path { // path and firing points
		get {
			return _data.path;
		}
		set {
			_data.path = value;
		}
	}
	public LevelDifficultySettings difficultySettings {
		get {
			return _data.spawnManager.difficultySettings;
		}
		set {
			_data.spawnManager.difficultySettings = value;
		}
	}
	public float difficultyModifier {
		get {
			return _data.spawnManager.difficultyModifier;
		}
		set {
			_data.spawnManager.difficultyModifier = value;
		}
	}
	public LevelItemSettings itemSettings {
		get {
			// Unity object truthiness: loads the shared settings on first access and caches them.
			if (!_itemSettings) {
				_itemSettings = LevelItemSettings.settings;
			}
			return _itemSettings;
		}
	}
	public Character characterPrefab {
		get {
			// Falls back to the item settings' default character and theme when the level data has
			// none.
			if (_data.character != null) {
				return _data.character;
			} else {
				return Character.LoadCharacter(itemSettings.defaultCharacter);
			}
		}
	}
	public ThemeSettings themeSettings {
		get {
			if (_data.themeSettings != null) {
				return _data.themeSettings;
			} else {
				return ThemeSettings.LoadSettings(itemSettings.defaultThemeSettings);
			}
		}
	}
	public bool disableExplosionPowerup {
		get {
			return _data.disableExplosionPowerup;
		}
	}
	public bool tutorialExplosionPowerup {
		get {
			return _data.tutorialExplosionPowerup;
		}
	}
	public bool freeContinues {
		get {
			return _data.freeContinues;
		}
	}
	public bool overrideSingleScreenSettings {
		get {
			return _data.overrideSingleScreenSettings;
		}
	}
	public int finalShots {
		get {
			return _data.finalShots;
		}
	}

	public Character character { get; protected set; }
	public IGoal[] goals { get; protected set; }
	public SelectedPlayerPathPoint[] pathPoints { get; protected set; }
	public SelectablePowerup selectedPowerup { get; protected set; }
	public int totalShots { get; protected set; }
	public int currentShots { get; protected set; }
	public int shotsRemaining { get; protected set; }
	public int currentArea { get; protected set; }
	public int lastTurnShots { get; protected set; }
	public int lastTurnRemainingShots { get; protected set; }
	public int lastTurnArea { get; protected set; }
	public bool controlDisabled { get; protected set; }
	public bool turnInProgress { get; protected set; }
	public bool rewindAvailable { get; protected set; }
	public EventSystem eventSystem { get; protected set; }
	/// <summary>
	/// One path point or fewer counts as a single screen unless the data overrides it; in that mode
	/// goals are empty and winning means every zombie is dead.
	/// </summary>
	public bool singleScreen {
		get {
			return pathPoints.Length <= 1 && !_data.overrideSingleScreenSettings;
		}
	}
	
	// initialization
	public void Initialize(string n, int v, int levelInd, int levelId, LevelData d, SaveableObject[] objects, int startingArea, bool createGridBorders = false) {
		// Guard makes a second call a no-op, so lists and event subscriptions are created only
		// once.
		if (_initialized) {
			return;
		}
		_initialized = true;
		
		if (_TEMP_Progress.progress != null) {
			_TEMP_Progress.progress.onSyncSuccess += OnProgressSynced;
		}
		
		Input.multiTouchEnabled = true;
		
		BulletBase.Initialize();
		
		_levelName = n;
		_levelVersion = v;
		_levelIndex = levelInd;
		_levelId = levelId;
		
		// Must come before any property use below, since grid, path, spawnManager and
		// themeSettings all read _data.
		_data = d;
		grid.CreateMeshSections(themeSettings.collection, spawnManager.settings.segmentWidth);
		grid.GenerateColliders(0, createGridBorders);
		// pathPoints has to exist before the singleScreen check on the next line, which reads its
		// length.
		pathPoints = path.GeneratePath(themeSettings.firePoint, themeSettings.blockade, finalShots);
		if (!singleScreen) {
			// Zombie goals fill the front and level goals follow at an offset: with 2 zombie goals
			// and 1 level goal, indices 0 and 1 are zombie goals and index 2 is the level goal.
			goals = new IGoal[zombieGoals.Length + levelGoals.Length];
			for (int i = 0; i < zombieGoals.Length; i++) {
				goals[i] = zombieGoals[i];
			}
			for (int i = 0; i < levelGoals.Length; i++) {
				goals[i + zombieGoals.Length] = levelGoals[i];
			}
		} else {
			goals = new IGoal[0];
		}
		// rampage is static, so without this reset a rampage from the previous level would carry
		// into this one.
		rampage = false;
		
		Time.timeScale = 1;
		Explosion.LoadParticle();
		Flame.LoadAssets();
		BloodEffect.LoadParticle();
		BloodMist.LoadParticle();
		BulletSparks.LoadParticle();
		HamburgerDestroyEffect.LoadParticle();
		// Subscribed to a static event and removed in OnDestroy; otherwise the event would keep
		// calling a destroyed manager.
		Explosion.onExplosion += OnExplosion;
		
		// initialize objects
		InputManager.Initialize(InputManager.Mode.Touch);
		spawnManager.LoadWeights(_levelName, themeSettings.spawnMarker);
		
		// Builds a UI event system with both standalone and touch modules so HUD buttons receive
		// input.
		GameObject eventSystemGO = new GameObject("EventSystem");
		eventSystem = eventSystemGO.AddComponent<EventSystem>();
		eventSystemGO.AddComponent<StandaloneInputModule>();
		eventSystemGO.AddComponent<TouchInputModule>();
		
		if (_levelIndex >= 0) {
			_TEMP_Progress.StartLevel(Application.loadedLevel);
		}
		
		// create colliders for falling blocks zone
		if (!createGridBorders) {
			BlockColliderData bc = new BlockColliderData();
			// A one-unit-tall slab centred half a unit above the top edge, so its bottom sits on
			// physicalHeight/2; the width adds one unit past each side.
			bc.position = new Vector3(0f, spawnManager.settings.physicalHeight * 0.5f + 0.5f, 0f);
			bc.scale = new Vector3(spawnManager.settings.physicalWidth + 2f, 1f, 10f);
			
			grid.CreateBlockCollider(bc, 0);
		}
		
		// setup destructible tiles
		_data.destructibleGrid.Initialize(itemSettings.destructibleBlockPrefab, themeSettings.destructibleCollection, themeSettings.destructibleCollectionDestroyed);
		
		_boxSettings = null;
		if (_boxSettings != null) {
			_boxSettings.manager = this;
			
			pathPoints[pathPoints.Length - 1].shots += _boxSettings.extraTurns;
		}
		
		currentArea = startingArea;
		totalShots = 0;
		// totalShots sums every path point's shots, e.g. 3, 3 and 4 give 10; shotsRemaining counts
		// down from it across the whole level.
		for (int i = 0; i < pathPoints.Length; i++) {
			totalShots += pathPoints[i].shots;
		}
		shotsRemaining = totalShots;
		
		// initialize hud
		hud.goals.Initialize(goals, hud.stars, hud.points, OnCollectPoints);
		if (!singleScreen) {
			hud.points.Initialize(zombieGoals, levelGoals, Camera.main);
		} else {
			hud.points.Initialize(new ZombieGoal[0], new LevelGoal[0], Camera.main);
		}
		hud.Initialize(this, goals, totalShots);
		
		int goalsCount = 0;
		for (int i = 0; i < goals.Length; i++) {
			goalsCount += goals[i].amountNeeded;
		}
		// Missing or sub-1 thresholds default to 1.25 for three stars and the midpoint of 1 and
		// that for two, e.g. Lerp(1, 1.25, 0.5) = 1.125; FinishGame repeats the same rule.
		float threeStarPercent = _data.threeStarPercent < 1f ? 1.25f : _data.threeStarPercent;
		float twoStarPercent = _data.twoStarPercent < 1f ? Mathf.Lerp(1f, threeStarPercent, 0.5f) : _data.twoStarPercent;
		hud.stars.Initialize(twoStarPercent, threeStarPercent);
		
		// initialize lists
		_zombies = new Zombie[spawnManager.settings.width, spawnManager.settings.height];
		_orderedZombies = new List<Zombie>(40);
		_killedZombies = new GRList<Zombie>(40);
		_spawnedZombies = new GRList<Zombie>(40);
		_zombieRagdolls = new GRList<ZombieRagdoll>(40);
		
		// generate shadows
		if (SZ3QualitySettings.renderBakedShadows) {
			GenerateShadows();
		}
		if (SZ3QualitySettings.renderCastShadows) {
			GenerateCastShadowMesh();
		}
		
		// create grid segments
		List<LevelPhysicsObject> physicsObjects = new List<LevelPhysicsObject>(objects.Length);
		_rewindableObjects = new List<IRewindable>(objects.Length);
		// Sorts saved objects by component; physics objects also count as rewindable, and one
		// object with several of these components is added once per component.
		for (int i = 0; i < objects.Length; i++) {
			LevelPhysicsObject phys = objects[i].GetComponent<LevelPhysicsObject>();
			if (phys != null) {
				physicsObjects.Add(phys);
				_rewindableObjects.Add(phys);
			}
			RewindableObject rewind = objects[i].GetComponent<RewindableObject>();
			if (rewind != null) {
				_rewindableObjects.Add(rewind);
			}
			RewindableSaveableObject saveableRewind = objects[i].GetComponent<RewindableSaveableObject>();
			if (saveableRewind != null) {
				_rewindableObjects.Add(saveableRewind);
			}
		}
		
		// create zombie spawners
		for (int i = 0; i < spawnManager.zombieSpawns.Length; i++) {
			spawnManager.zombieSpawns[i].CreateCollectionSpawner(zombieGoals);
		}
		
		// create goal items
		_levelGoalItems = new LevelGoalItem[levelGoals.Length][];
		for (int i = 0; i < levelGoals.Length; i++) {
			_levelGoalItems[i] = levelGoals[i].settings.SpawnItems(this, levelGoals[i]);
		}
		
		// initialize prefab and story manager
		DoInitialize(startingArea);
		
		// setup level physics objects
		Vector3 segmentPosition = new Vector3(-spawnManager.settings.width * spawnManager.settings.scale * 0.5f + spawnManager.settings.segmentWidth * spawnManager.settings.scale * 0.5f, 0f, 0f);
		Vector3 segmentSize = new Vector3(spawnManager.settings.segmentWidth * spawnManager.settings.scale, spawnManager.settings.height * spawnManager.settings.scale, 1f);
		_physicsObjects = new LevelPhysicsObject[spawnManager.settings.segments][];
		for (int i = 0; i < _physicsObjects.Length; i++) {
			Bounds segmentBounds = new Bounds(segmentPosition + new Vector3(i * segmentSize.x, 0f, 0f), segmentSize);
			List<LevelPhysicsObject> currentObjects = new List<LevelPhysicsObject>(10);
			int j = 0;
			// Matched objects are removed from the pool and the index only moves on a miss, so
			// later segments never see an already-placed object.
			while (j < physicsObjects.Count) {
				Bounds objectBounds = physicsObjects[j].itemRenderer.bounds;
				if (segmentBounds.Intersects(objectBounds)) {
					currentObjects.Add(physicsObjects[j]);
					physicsObjects.RemoveAt(j);
				} else {
					j++;
				}
			}
			_physicsObjects[i] = currentObjects.ToArray();
		}
		_currentPhysicsObjects = new List<LevelPhysicsObject>(30);
		// Only segments startingArea to startingArea+2 stay active; others are hidden unless
		// marked dontDeactivate, but every object is initialized either way.
		int endArea = startingArea + 3;
		for (int i = 0; i < _physicsObjects.Length; i++) {
			for (int j = 0; j < _physicsObjects[i].Length; j++) {
				if (i >= startingArea && i < endArea) {
					_currentPhysicsObjects.Add(_physicsObjects[i][j]);
				} else {
					if (!_physicsObjects[i][j].dontDeactivate) {
						_physicsObjects[i][j].gameObject.SetActive(false);
					}
				}
				if (!singleScreen) {
					_physicsObjects[i][j].Initialize(hud.points, zombieGoals);
				} else {
					_physicsObjects[i][j].Initialize(hud.points, new ZombieGoal[0]);
				}
			}
		}
	}
	
	protected void DoInitialize(int startingArea) {
		// The character stands half a grid cell below the first firing point.
		character = GameObject.Instantiate(characterPrefab);
		LevelBaseSettings settings = spawnManager.settings;
		Vector3 firingPosition = pathPoints[0].position;
		character.transform.position = firingPosition - new Vector3(0f, settings.scale * 0.5f, 0f);
		character.SetManager(this);
		
		Camera cam = Camera.main;
		Transform cameraParent = new GameObject("cameraParent").transform;
		
		_screenBounds = new ScreenBounds(spawnManager.settings, 15);
		// Frames the camera on the starting area's grid index, using cameraParent as the moving
		// rig kept in _cameraParent for later animations.
		_screenBounds.FrameCamera(pathPoints[currentArea].gridIndex, cam, cameraParent);
		Vector3 screenMin = cam.WorldToScreenPoint(_screenBounds.bounds.min);
		Vector3 screenMax = cam.WorldToScreenPoint(_screenBounds.bounds.max);
		screenMin.z = -0.5f; // moving backwards in z goes away from the camera
		screenMax.z = 0.5f;
		Bounds screenBounds = new Bounds();
		screenBounds.SetMinMax(screenMin, screenMax);
		
		_cameraParent = cameraParent;
		
		// create camera systems
		cam.gameObject.AddComponent<CameraSpring>();
		cam.gameObject.AddComponent<CameraShake>();
		cam.gameObject.AddComponent<CameraScreenFlash>();
		cam.gameObject.AddComponent<CameraClamp>();
		
		// create background
		GameObject background = new GameObject("_background");
		background.AddComponent<Background>().Create(cam, themeSettings.GetBackgroundMaterial());
		if (themeSettings.backgroundParallax != null) {
			themeSettings.backgroundParallax.CreateParallaxObject(cam, spawnManager.settings);
		}
		
		// spawn initial zombies and target spawnable points
		SpawnSectionZombies(3, true);
		
		// show goals
		hud.goalSummary.IntroduceLevel(goals, character, _levelIndex, OnLevelIntroduced);
		_startTime = Time.time;
		
		// currentShots counts shots left at the current firing point, separate from shotsRemaining
		// for the level.
		currentShots = pathPoints[0].shots;
		
		_currentTutorial = pathPoints[0].GetActiveTutorial(this);
		
		// create decorations
		if (themeSettings.decorations != null) {
			for (int i = 0; i < themeSettings.decorations.Length; i++) {
				themeSettings.decorations[i].CreateData(this);
			}
		}
		
		// fix breathe multiplier for first frame
		CameraBreathe.multiplier = 0f;
		
		// add ambient loop
		AudioSource ambientSource = gameObject.AddComponent<AudioSource>();
		ambientSource.loop = true;
		ambientSource.clip = themeSettings.ambientLoop;
		// The music preference defaults to 1, so the ambient loop plays unless a 0 has been
		// stored.
		ambientSource.volume = PlayerPrefs.GetInt("music", 1) == 1 ? themeSettings.ambientLoopVolume : 0f;
		ambientSource.ignoreListenerVolume = true;
		ambientSource.Play();
		
		Shader.WarmupAllShaders();
	}
	
	// cleanup
	void OnDestroy() {
		// Leaving before the level ends logs it as a quit through FinishGame(true), which skips
		// the HUD, then frees what Initialize loaded.
		if (_TEMP_Progress.progress != null) {
			_TEMP_Progress.progress.onSyncSuccess -= OnProgressSynced;
		}
		if (!_eventLogged) {
			FinishGame(true);
		}
		Explosion.FreeParticle();
		Flame.FreeAssets();
		BloodEffect.FreeParticle();
		BloodMist.FreeParticle();
		BulletSparks.FreeParticle();
		HamburgerDestroyEffect.FreeParticle();
		SFXManager.StopAll();
		Explosion.onExplosion -= OnExplosion;
	}
	
	// update
	void Update() {
		// The tutorial's Update returns true when it is done, which drops it.
		if (_currentTutorial != null) {
			if (_currentTutorial.Update()) {
				_currentTutorial = null;
			}
		}
		if (selectedPowerup != null) {
			selectedPowerup.UpdatePowerup(character.allowAiming, character.allowFiring);
		}
	}
	
	void LateUpdate() {
		// reset customized zombie highlighting
		for (int i = 0; i < zombieGoals.Length; i++) {
			zombieGoals[i].ResetHighlightedZombies();
		}
		
		hud.points.UpdateTargetedZombies();
		hud.points.UpdateTargetedGoalItems();
		
		List<BulletBase> bullets = BulletBase.activeBullets;
		for (int i = 0; i < _orderedZombies.Count; i++) {
			_orderedZombies[i].UpdateHighlighted();
			_orderedZombies[i].UpdateBulletPositions(bullets);
		}
		for (int i = 0; i < _levelGoalItems.Length; i++) {
			for (int j = 0; j < _levelGoalItems[i].Length; j++) {
				_levelGoalItems[i][j].UpdateHighlighted();
			}
		}
		
		// clear targeted zombies
		if (character.aiming || _pathBullet == null || _pathBullet.offPath) {
			if (selectedPowerup == null && !character.firing) {
				hud.points.ClearTargetedZombies();
				hud.points.ClearTargetedGoalItems(_levelGoalItems);
			}
		}
		
		// Physics objects only hand in points between turns; during a turn CheckEndOfTurn does
		// this.
		if (!turnInProgress) {
			for (int i = 0; i < _currentPhysicsObjects.Count; i++) {
				if (!_currentPhysicsObjects[i]) {
					continue;
				}
				_currentPhysicsObjects[i].CollectPoints();
			}
		}
		
		// Skipped on level index 0; while the player holds the fire touch, every zombie turns
		// toward the camera.
		if ((character.touched) && hud.jumpScare && _levelIndex != 0) {
			hud.jumpScare.HoldingFire(shotsRemaining);
			for (int i = 0; i < _orderedZombies.Count; i++) {
				_orderedZombies[i].LookDirection(Vector3.back);
			}
		}
	}
	
	// public functions
	public void SetSpawner(Character s) {
		character = s;
	}
	
	public void AddRewindable(IRewindable r) {
		_rewindableObjects.Add(r);
	}
	
	public void FireBullet(Bullet b) {
		// Rewind stays unavailable from here until PrepareNextTurn, so a rewind can only undo a
		// shot whose turn has fully ended.
		rewindAvailable = false;
		
		_pathBullet = b;
		controlDisabled = true;
		turnInProgress = true;
		// The snapshot is taken before the counters drop below, so Rewind restores the values from
		// before this shot.
		lastTurnArea = currentArea;
		lastTurnRemainingShots = shotsRemaining;
		lastTurnShots = currentShots;
		_lastTurnRampage = rampage;
		
		spawnManager.StartTurn();
		hud.UseBullet();
		shotsRemaining--;
		currentShots--;
		_data.destructibleGrid.StartTurn();
		
		// Ragdolls from the previous turn are released here, leaving _killedZombies to hold only
		// this turn's kills for Rewind.
		for (int i = 0; i < _killedZombies.Count; i++) {
			_killedZombies[i].ReleaseRagdoll();
		}
		_killedZombies.Clear();
		
		for (int i = 0; i < goals.Length; i++) {
			goals[i].StartTurn();
		}
		
		_spawnedZombies.Clear();
		
		int j = 0;
		// Removes destroyed rewindables while starting the turn on the rest; the index only
		// advances when an entry is kept.
		while (j < _rewindableObjects.Count) {
			if (_rewindableObjects[j].destroyed) {
				_rewindableObjects.RemoveAt(j);
			} else {
				_rewindableObjects[j].StartTurn();
				j++;
			}
		}
		
		j = 0;
		while (j < _currentPhysicsObjects.Count) {
			if (!_currentPhysicsObjects[j].gameObject.activeInHierarchy) {
				_currentPhysicsObjects.RemoveAt(j);
			} else {
				j++;
			}
		}
		
		LevelBaseSettings s = spawnManager.settings;
		// Column of the cell one unit up and one cell left of the character; zombies in lower
		// columns are behind it and get recycled, walking backwards so RemoveAt skips nothing.
		int point = GridUtils.PointAtPosition(s.width, s.height, character.transform.position + new Vector3(-s.scale, 1f, 0f), false, s.scale).x;
		for (j = _orderedZombies.Count - 1; j >= 0; j--) {
			if (_orderedZombies[j].point.x >= point) {
				_orderedZombies[j].StartTurn();
			} else {
				_orderedZombies[j].Recycle();
				_orderedZombies.RemoveAt(j);
				_reclaimedZombies++;
			}
		}
		if (pathPoints[currentArea].firingPoint != null) {
			pathPoints[currentArea].firingPoint.SetShots(currentShots);
		}
		
		hud.ShowCounters();
		if (shotsRemaining == 0) {
			hud.menuButtonTween.Hide();
		}
		
		if (hud.jumpScare) {
			hud.jumpScare.ReleaseFire();
		}
		
		// The coroutine waits for the board to settle, then calls OnFireFinished to continue the
		// turn chain.
		StartCoroutine(CheckEndOfTurn());
	}
	
	public void OnFireFinished() {
		for (int i = 0; i < zombieGoals.Length; i++) {
			zombieGoals[i].ResetTurn();
		}
		hud.points.ClearTargetedZombies();
		for (int i = 0; i < _orderedZombies.Count; i++) {
			_orderedZombies[i].UpdateHighlighted();
		}
		turnInProgress = false;
		// More than five kills in one turn makes the character celebrate.
		if (_killedZombies.Count > 5) {
			character.Celebrate();
		}
		
		Spawn();
	}
	
	public void OnKillZombie(Zombie z, int bonus, Vector3 bonusPosition) {
		hud.points.KillZombie(z, bonus, bonusPosition);
		// Empties the zombie's grid cell and moves it to the killed list, where Rewind can revive
		// it.
		_zombies[z.point.x, z.point.y] = null;
		_orderedZombies.Remove(z);
		_killedZombies.Add(z);
		_killedZombieCount++;
		
		// Shake grows with kills this turn, e.g. the third kill shakes by 0.3 on both axes.
		CameraShake.Shake(new Vector2(0.1f * _killedZombies.Count, 0.1f * _killedZombies.Count));
		
		// finish game when single screen zombies are dead
		if (singleScreen && _orderedZombies.Count == 0 && !turnInProgress) {
			StartCoroutine(DoFinishGame());
		}
		
		// manage outstanding zombie ragdolls
		StartCoroutine(DoManageRagdolls(z.ragdoll));
	}
	
	protected IEnumerator DoManageRagdolls(ZombieRagdoll ragdoll) {
		// Waits one frame, then drops destroyed ragdolls while counting the active ones.
		yield return null;
		
		// clean up destroyed ragdolls and get active ragdoll count
		int ind = 0, count = 0;
		while (ind < _zombieRagdolls.Count) {
			if (_zombieRagdolls[ind] == null) {
				_zombieRagdolls.RemoveAt(ind);
			} else {
				if (_zombieRagdolls[ind].gameObject.activeSelf) {
					count++;
				}
				ind++;
			}
		}
		
		// decrement count based on setting
		count -= SZ3QualitySettings.zombieRagdollLimit - 1;
		
		// fade out of ragdolls
		int i = 0;
		for (; i < _zombieRagdolls.Count; i++) {
			if (count <= 0) {
				break;
			}
			
			if (!_zombieRagdolls[i].gameObject.activeSelf) {
				continue;
			}
			
			// The list is oldest first, so the oldest active ragdolls fade first.
			_zombieRagdolls[i].FadeOut();
			count--;
		}
		
		// then add the new ragdoll
		_zombieRagdolls.Add(ragdoll);
	}
	
	public void OnCollectPoints() {
		float totalCount = 0f, doneCount = 0f;
		for (int i = 0; i < goals.Length; i++) {
			totalCount += goals[i].count;
			doneCount += goals[i].amountNeeded;
		}
		// Ratio of collected to needed across all goals, e.g. counts 15 against 20 needed gives
		// 0.75; above 1 when goals are overshot, which the star thresholds expect.
		float completion = totalCount / doneCount;
		
		hud.stars.UpdateCompletion(completion);
	}
	
	// continue game after losing level to finish
	public void Continue() {
		Time.timeScale = 1f;
		// Both counters are capped at totalShots, e.g. a level with 1 total shot continues with 1,
		// not 2.
		currentShots = Mathf.Min(CONTINUE_SHOTS, totalShots);
		shotsRemaining = Mathf.Min(CONTINUE_SHOTS, totalShots);
		if (pathPoints[currentArea].firingPoint != null) {
			pathPoints[currentArea].firingPoint.SetShots(currentShots);
		}
		
		// Gives control back, and PrepareNextTurn enables rewind, before the HUD shows the new
		// shot count.
		PrepareNextTurn();
		
		hud.shotCounter.SetShots(shotsRemaining);
		hud.ShowHUD();
		
		_continueCount++;
		
		for (int i = 0; i < _orderedZombies.Count; i++) {
			_orderedZombies[i].FinalizeSpawn();
		}
		float totalCount = 0f, doneCount = 0f;
		for (int i = 0; i < goals.Length; i++) {
			totalCount += goals[i].count;
			doneCount += goals[i].amountNeeded;
		}
		float completion = totalCount / doneCount;
		
		// build up board layout
		StringBuilder builder = new StringBuilder(pathPoints.Length);
		for (int i = 0; i < pathPoints.Length; i++) {
			builder.Append(pathPoints[i].pointIndex);
		}
		ulong boardLayout = ulong.Parse(builder.ToString());
		
		SZ3Analytics.ContinueEvent(_levelIndex + 1, completion, !_TEMP_Progress.progress.unlockedContinue, boardLayout);
		
		hud.menuButtonTween.Show();
		
		_TEMP_Progress.progress.UseContinue();
	}
	
	public void AddShots(int shots) {
		// Adds to both this area's shots and the level total, then refreshes the firing point and
		// HUD counter to match.
		currentShots += shots;
		shotsRemaining += shots;
		if (pathPoints[currentArea].firingPoint != null) {
			pathPoints[currentArea].firingPoint.SetShots(currentShots);
		}
		hud.shotCounter.SetShots(shotsRemaining);
	}
	
	public void SelectPowerup(SelectablePowerup p) {
		selectedPowerup = p;
	}
	
	public void DeselectPowerup() {
		selectedPowerup = null;
	}
	
	public void UsePowerup() {
		selectedPowerup = null;
	}
	
	public void Rewind() {
		// rewindAvailable is cleared at once, so a rewind works once per turn and only after
		// PrepareNextTurn set it.
		if (!rewindAvailable) {
			return;
		}
		
		rewindAvailable = false;
		_rewindCount++;
		// Cancels any running CheckEndOfTurn, DoSpawn or DoFinishGame, so the interrupted turn
		// chain never resumes.
		StopAllCoroutines();
		
		currentShots = lastTurnShots;
		shotsRemaining = lastTurnRemainingShots;
		
		hud.shotCounter.SetShots(shotsRemaining);
		spawnManager.Rewind();
		_data.destructibleGrid.Rewind();
		
		for (int i = 0; i < _orderedZombies.Count; i++) {
			_orderedZombies[i].Rewind();
		}
		for (int i = 0; i < _killedZombies.Count; i++) {
			Zombie z = _killedZombies[i];
			z.Revive();
			// If a zombie spawned after the shot holds this cell, it plays its spawn in reverse;
			// it is recycled later in OnFinishRewind from _spawnedZombies.
			if (_zombies[z.point.x, z.point.y] != null) {
				_zombies[z.point.x, z.point.y].PlayReverseSpawn();
			}
			_zombies[z.point.x, z.point.y] = z;
			_orderedZombies.Add(z);
		}
		_killedZombies.Clear();
		
		for (int i = 0; i < _rewindableObjects.Count; i++) {
			_rewindableObjects[i].Rewind();
		}
		for (int i = 0; i < goals.Length; i++) {
			goals[i].Rewind();
		}
		
		hud.goals.Refresh();
		if (rampage != _lastTurnRampage) {
			rampage = _lastTurnRampage;
			
			hud.RevertGoals();
		}
		
		_screenBounds.collidersActive = false;
		controlDisabled = true;
		float totalCount = 0f, doneCount = 0f;
		for (int i = 0; i < goals.Length; i++) {
			totalCount += goals[i].count;
			doneCount += goals[i].amountNeeded;
		}
		float completion = totalCount / doneCount;
		// Encodes area and point index for analytics, e.g. area 2 with point index 3 gives 23.
		int point = currentArea * 10 + pathPoints[currentArea].pointIndex;
		SZ3Analytics.RewindEvent(_levelIndex + 1, currentArea, completion, _TEMP_Progress.progress.unlockedRewind, point);
		_TEMP_Progress.progress.UseRewind();
		SFXManager.PlaySound("rewind");
		
		// move back if we're no longer at the same spot
		if (currentArea != lastTurnArea) {
			for (int i = 0; i < _levelGoalItems.Length; i++) {
				for (int j = 0; j < _levelGoalItems[i].Length; j++) {
					_levelGoalItems[i][j].showPoints = false;
				}
			}
			float moveTime = character.Move(pathPoints[lastTurnArea].movePoints, null, true);
			_screenBounds.AnimateToFiringPoint(_cameraParent, pathPoints[lastTurnArea].gridIndex, moveTime + 0.5f, GoKitLiteEasing.Quadratic.EaseOut, OnFinishRewind);
			GoKitLite.instance.customAction(_cameraParent, moveTime + 0.5f, DoChangeBreatheMultiplier, 0f, GoKitLiteEasing.Quadratic.EaseInOut);
		} else {
			OnFinishRewind();
		}
	}
	
	// private functions
	protected void SpawnSectionZombies(int count, bool moved, bool startTurn = true) {
		// int.MaxValue marks areas past the end of the path, e.g. in the last area both next
		// indices stay int.MaxValue.
		int currentFiringIndex = int.MaxValue;
		int next1FiringIndex = int.MaxValue;
		int next2FiringIndex = int.MaxValue;
		if (currentArea < pathPoints.Length) {
			currentFiringIndex = pathPoints[currentArea].gridIndex;
		}
		if (currentArea + 1 < pathPoints.Length) {
			next1FiringIndex = pathPoints[currentArea + 1].gridIndex;
		}
		if (currentArea + 2 < pathPoints.Length) {
			next2FiringIndex = pathPoints[currentArea + 2].gridIndex;
		}
		
		float totalCount = 0f, doneCount = 0f;
		for (int i = 0; i < zombieGoals.Length; i++) {
			// Each goal's progress is capped at what it needs, e.g. 12 kills of 10 needed counts
			// 10, so overshooting one goal does not inflate the total.
			totalCount += Mathf.Min(zombieGoals[i].count, zombieGoals[i].needed);
			doneCount += zombieGoals[i].needed;
		}
		
		spawnManager.SpawnSectionZombies(count, moved, _reclaimedZombies, shotsRemaining, totalCount, currentFiringIndex, next1FiringIndex, next2FiringIndex, _spawnedZombies, _zombies);

		// Every newly spawned zombie gets the kill callback and joins the ordered list; with
		// startTurn set, all living zombies are finalized, not just new ones.
		for (int i = 0; i < _spawnedZombies.Count; i++) {
			_spawnedZombies[i].onKilled = OnKillZombie;
			_orderedZombies.Add(_spawnedZombies[i]);
		}
		if (startTurn) {
			for (int i = 0; i < _orderedZombies.Count; i++) {
				_orderedZombies[i].FinalizeSpawn();
			}
		}
	}
	
	protected IEnumerator CheckEndOfTurn() {
		// initial wait before checking if turn is over
		yield return new WaitForSeconds(1f);
		
		// The character walks on after every shot except in the last area; the turn cannot end
		// before that walk finishes.
		float targetMoveTime = Time.time;
		if (currentArea < pathPoints.Length - 1) {
			targetMoveTime += character.Move(pathPoints[currentArea].movePoints, null, false);
		}
		float targetTime = Time.time + 12f; // timeout at twelve seconds
		
		bool turnOver = false;
		// Each frame the turn stays open while the character walks, bullets or flames exist, or
		// points are still flying; after twelve seconds it ends regardless.
		while (Time.time < targetTime) {
			yield return 0;
			if (Time.time < targetMoveTime) {
				turnOver = false;
				continue;
			}
			if (BulletBase.bulletsActive) {
				turnOver = false;
				continue;
			}
			if (Flame.activeFlames > 0) {
				turnOver = false;
				continue;
			}
			
			if (hud.points.activePoints > 0) {
				turnOver = false;
				continue;
			}
			
			int i = 0;
			bool moving = false;
			// Destroyed objects are dropped from the active list, inactive ones are skipped, and
			// any moving object keeps the turn open.
			while (i < _currentPhysicsObjects.Count) {
				if (!_currentPhysicsObjects[i]) {
					_currentPhysicsObjects.RemoveAt(i);
					continue;
				}
				if (!_currentPhysicsObjects[i].gameObject.activeInHierarchy) {
					i++;
					continue;
				}
				if (_currentPhysicsObjects[i].moving) {
					moving = true;
					break;
				}
				i++;
			}
			if (moving) {
				turnOver = false;
				continue;
			}
			
			// Points are only collected once everything is still, and the bonus points this can
			// produce keep the turn open another frame.
			for (i = 0; i < _currentPhysicsObjects.Count; i++) {
				_currentPhysicsObjects[i].CollectPoints();
			}
			if (hud.points.activeBonusPoints > 0) {
				turnOver = false;
				continue;
			}
			
			// The first quiet pass sets turnOver and waits 0.1 seconds; only a second consecutive
			// quiet pass breaks out, and any busy check in between resets it.
			if (!turnOver) {
				turnOver = true;
				yield return new WaitForSeconds(0.1f); // wait to see if anything else reacts to the death
				continue;
			}
			
			break;
		}
		// A timeout still calls OnFireFinished, so the game goes on with a warning.
		if (targetTime <= Time.time) {
			Debug.LogWarning("timed out");
		}
		OnFireFinished();
		yield break;
	}
	
	protected void Spawn() {
		StartCoroutine(DoSpawn(1.1f));
	}
	
	protected IEnumerator DoSpawn(float wait) {
		// Three outcomes: shots left at this point spawn and collect counters; the last area out
		// of shots finishes the game; any other area advances to the next firing point.
		bool singleLevelFinished = singleScreen && _orderedZombies.Count == 0;
		
		if (currentShots > 0 && !singleLevelFinished) {
			yield return new WaitForSeconds(wait);
			SpawnSectionZombies(1, false);
			CollectCounters();
		} else {
			// currentArea is zero-based, so with 3 areas this is true in area 2.
			if (currentArea + 1 == spawnManager.settings.areas) {
				hud.CollectCounters(delegate() { StartCoroutine(DoFinishGame()); }, true);
			} else {
				yield return new WaitForSeconds(wait);
				_screenBounds.collidersActive = false;
				currentArea++;
				
				SpawnSectionZombies(1, true);
				
				currentShots = pathPoints[currentArea].shots;
				_currentTutorial = pathPoints[currentArea].GetActiveTutorial(this);
				
				// Activates segment currentArea+2 so the three-segment window moves forward with
				// the area.
				int earlyInd = currentArea + 2;
				if (earlyInd < _physicsObjects.Length) {
					for (int i = 0; i < _physicsObjects[earlyInd].Length; i++) {
						LevelPhysicsObject physObj = _physicsObjects[earlyInd][i];
						if (physObj != null) {
							physObj.gameObject.SetActive(true);
							_currentPhysicsObjects.Add(physObj);
						}
					}
				}
				
				// wait five frames for zombie bullet partitioning to kick in
				yield return null;
				yield return null;
				yield return null;
				yield return null;
				yield return null;
				
				float time = 0f;
				_finishMoveCounter = 0;
				// Both the HUD counter collection and the camera animation call OnFinishMove,
				// which acts on the second call; the counter is reset here for that.
				hud.CollectCounters(OnFinishMove, false);
				_screenBounds.AnimateToFiringPoint(_cameraParent, pathPoints[currentArea].gridIndex, time + 0.5f, GoKitLiteEasing.Back.EaseOut, OnFinishMove);
				GoKitLite.instance.customAction(_cameraParent, time + 0.5f, DoChangeBreatheMultiplier, 0f, GoKitLiteEasing.Quadratic.EaseInOut);
			}
		}
	}
	
	protected IEnumerator DoFinishGame() {
		// With goals, every goal must be complete; in single screen, every zombie must be dead.
		bool won = true;
		if (!singleScreen) {
			for (int i = 0; i < goals.Length; i++) {
				if (!goals[i].complete) {
					won = false;
					break;
				}
			}
		} else {
			won = _orderedZombies.Count == 0;
		}
		
		if (won) {
			character.WinLevel();
			
			yield return new WaitForSeconds(3f);
			// Time is frozen only after the three-second wait, since WaitForSeconds uses scaled
			// time and would never finish at timeScale 0.
			Time.timeScale = 0f;
		} else {
			// The lost path pre-sets two shots and spawns without finalizing zombies; Continue
			// restores timeScale and finalizes them if the player accepts.
			spawnManager.Continue();
			currentShots = CONTINUE_SHOTS;
			shotsRemaining = CONTINUE_SHOTS;
			
			SpawnSectionZombies(1, false, false);
			yield return new WaitForSeconds(3f);
			
			Time.timeScale = 0f;
			
			// Negative level indices skip the continue prompt and lose immediately.
			if (_levelIndex >= 0) {
				hud.ContinuePrompt(goals, _continueCount, Continue, LoseGame);
			} else {
				LoseGame();
			}
			yield break;
		}
		
		FinishGame(false);
		yield break;
	}
	
	protected void DoChangeBreatheMultiplier(Transform trans, float t) {
		// Ramps up over the first 20 percent of the move, holds at 1, then ramps down over the
		// last 20 percent: t 0.1 gives 0.5, t 0.9 gives 0.5.
		if (t < 0.2f) {
			CameraBreathe.multiplier = t / 0.2f;
		} else if (t > 0.8f) {
			CameraBreathe.multiplier = (1f - t) / 0.2f;
		} else {
			CameraBreathe.multiplier = 1f;
		}
	}
	
	protected void LoseGame() {
		currentShots = 0;
		shotsRemaining = 0;
		FinishGame(false);
	}
	
	protected void OnLevelIntroduced() {
		hud.ShowHUD();
		character.LevelStart();
		
		for (int i = 0; i < _levelGoalItems.Length; i++) {
			for (int j = 0; j < _levelGoalItems[i].Length; j++) {
				_levelGoalItems[i][j].CheckShowPoints();
			}
		}
	}
	
	protected void FinishGame(bool quit) {
		// Fraction of the level's shots used, e.g. 7 of 10 fired gives 0.7.
		float levelCompletion = 1f - (float)shotsRemaining / (float)totalShots;
		
		bool allComplete = true;
		float totalCount, rawCount, filteredCount, doneCount;
		if (!singleScreen) {
			float dirtyCount = 0f;
			totalCount = 0f;
			rawCount = 0f;
			filteredCount = 0f;
			doneCount = 0f;
			for (int i = 0; i < goals.Length; i++) {
				dirtyCount += goals[i].count;
				rawCount += goals[i].rawCount;
				filteredCount += Mathf.Min(goals[i].amountNeeded, goals[i].count);
				doneCount += goals[i].amountNeeded;
				allComplete &= goals[i].complete;
			}
			// totalCount is collected over needed and can exceed 1; rawCount uses the goals'
			// rawCount; filteredCount caps each goal at what it needs, so it tops out at 1.
			totalCount = dirtyCount / doneCount;
			rawCount /= doneCount;
			filteredCount /= doneCount;
		} else {
			allComplete = _orderedZombies.Count == 0;
			if (allComplete) {
				levelCompletion = 1f;
				// A cleared single screen scores one plus each unused shot, e.g. 2 left gives 3,
				// which beats the default 1.25 three-star threshold.
				totalCount = 1 + shotsRemaining;
			} else {
				totalCount = 0f;
			}
			rawCount = totalCount;
			filteredCount = Mathf.Clamp(totalCount, 0f, 1f);
		}
		
		int stars = 0;
		// One star for completing everything, plus one each for reaching the two-star and
		// three-star thresholds worked out as in Initialize.
		if (allComplete) {
			stars++;
			
			float threeStarPercent = _data.threeStarPercent < 1f ? 1.25f : _data.threeStarPercent;
			float twoStarPercent = _data.twoStarPercent < 1f ? Mathf.Lerp(1f, threeStarPercent, 0.5f) : _data.twoStarPercent;
			if (totalCount >= twoStarPercent) {
				stars++;
			}
			if (totalCount >= threeStarPercent) {
				stars++;
			}
		}
		// A quit skips the results screen and leaves game logic running, but is still logged
		// below.
		if (!quit) {
			hud.FinishGame(stars, Mathf.RoundToInt(totalCount * 1000f));
			
			DisableGameLogic();
		}
		
		LogLevelEvent(levelCompletion, totalCount, filteredCount, rawCount, stars, quit);
	}
	
	protected void OnFinishMove() {
		_finishMoveCounter++;
		if (_finishMoveCounter < 2) {
			return;
		}
		
		_finishMoveCounter = 0;
		LevelBaseSettings settings = spawnManager.settings;
		// Objects whose right edge lies more than one and a half cells left of the new firing
		// point are hidden.
		float maxX = GridUtils.PositionAtIndex(settings.width, settings.height, pathPoints[currentArea].gridIndex, settings.scale).x - settings.scale * 1.5f;
		for (int i = 0; i < _currentPhysicsObjects.Count; i++) {
			Bounds b = _currentPhysicsObjects[i].itemRenderer.bounds;
			if (b.max.x < maxX) {
				_currentPhysicsObjects[i].gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < _levelGoalItems.Length; i++) {
			for (int j = 0; j < _levelGoalItems[i].Length; j++) {
				_levelGoalItems[i][j].CheckShowPoints();
			}
		}
		hud.points.ClearTargetedGoalItems(_levelGoalItems);

		OnCollectCounters();
	}
	
	protected void CollectCounters() {
		hud.CollectCounters(OnCollectCounters);
	}
	
	protected void OnCollectCounters() {
		// Rampage starts only once, when every goal is complete with shots remaining on a
		// multi-goal screen; the rampage HUD then continues to OnCountGoals.
		if (rampage || shotsRemaining == 0 || singleScreen) {
			OnCountGoals();
		} else {
			for (int i = 0; i < goals.Length; i++) {
				if (!goals[i].complete) {
					OnCountGoals();
					return;
				}
			}
			rampage = true;
			hud.CompleteGoals();
			hud.Rampage(OnCountGoals);
		}
	}
	
	protected void OnCountGoals() {
		// In the last area with no shot fired there yet, the last-stand prompt runs before the
		// next turn.
		if (currentArea == spawnManager.settings.areas - 1 && currentShots == pathPoints[currentArea].shots)
		{
			hud.lastStand.LastStand(PrepareNextTurn);
		} else {
			PrepareNextTurn();
		}
	}
	
	protected void OnExplosion(Vector3 position) {
		for (int i = 0; i < _orderedZombies.Count; i++) {
			if (!_orderedZombies[i] || !_orderedZombies[i].gameObject.activeSelf) {
				continue;
			}
			_orderedZombies[i].ExplosionReaction(position);
		}
	}
	
	protected void PrepareNextTurn() {
		_screenBounds.collidersActive = true;
		controlDisabled = false;
		character.Aim();
		
		LevelBaseSettings s = spawnManager.settings;
		// Same column test as FireBullet: zombies behind the character are only hidden here and
		// stay in the list until the next FireBullet recycles them.
		int point = GridUtils.PointAtPosition(s.width, s.height, character.transform.position + new Vector3(-s.scale, 1f, 0f), false, s.scale).x;
		int removedZombies = 0;
		for (int i = 0; i < _orderedZombies.Count; i++) {
			if (_orderedZombies[i].point.x >= point) {
				continue;
			}
			_orderedZombies[i].gameObject.SetActive(false);
			removedZombies++;
		}
		rewindAvailable = true;
		// Two or more hidden zombies highlight the rewind button, and from level index 4 show its
		// tutorial until rewind is unlocked.
		bool enableRewindHighlight = removedZombies >= 2;
		if (_levelIndex >= 4 && !_TEMP_Progress.progress.unlockedRewind && enableRewindHighlight) {
			hud.RewindTutorial();
		}
		hud.rewindButtonHighlight.highlighted = enableRewindHighlight;
		
		if (_boxSettings != null) {
			_boxSettings.ReclaimBoxes(Camera.main);
		}
	}
	
	protected void OnFinishRewind() {
		// Recycles every zombie spawned after the rewound shot, emptying its grid cell and
		// removing it from the ordered list.
		for (int i = 0; i < _spawnedZombies.Count; i++) {
			_orderedZombies.Remove(_spawnedZombies[i]);
			_zombies[_spawnedZombies[i].point.x, _spawnedZombies[i].point.y] = null;
			_spawnedZombies[i].Recycle();
		}
		_spawnedZombies.Clear();
		
		_screenBounds.collidersActive = true;
		controlDisabled = false;
		
		// When the turn had moved areas, the segment loaded ahead in DoSpawn is hidden again and
		// the old area restored.
		if (currentArea != lastTurnArea) {
			int earlyInd = currentArea + 2;
			if (earlyInd < _physicsObjects.Length) {
				for (int i = 0; i < _physicsObjects[earlyInd].Length; i++) {
					LevelPhysicsObject physObj = _physicsObjects[earlyInd][i];
					if (physObj == null) {
						continue;
					}
					
					physObj.gameObject.SetActive(false);
					_currentPhysicsObjects.Remove(physObj);
				}
			}
			
			currentArea = lastTurnArea;
			for (int i = 0; i < _levelGoalItems.Length; i++) {
				for (int j = 0; j < _levelGoalItems[i].Length; j++) {
					_levelGoalItems[i][j].CheckShowPoints();
				}
			}
		}
	}
	
	protected void DisableGameLogic() {
		// Disabling the component stops Update and LateUpdate, then every active physics object is
		// deactivated.
		enabled = false;
		for (int i = 0; i < _physicsObjects.Length; i++) {
			for (int j = 0; j < _physicsObjects[i].Length; j++) {
				if (!_physicsObjects[i][j]) {
					continue;
				}
				if (!_physicsObjects[i][j].gameObject.activeSelf) {
					continue;
				}
				_physicsObjects[i][j].Deactivate();
			}
		}
	}
	
	protected void GenerateShadows() {
		// Bakes the grid's shadows for the theme's lighting angle into a mesh placed five units
		// toward the camera.
		Mesh shadowMesh = grid.GenerateShadows(new Color(0.2f, 0.2f, 0.6f, 0f), themeSettings.lightingAngle, 7.5f);
		GameObject shadowMeshGO = new GameObject("shadows");
		shadowMeshGO.transform.position += new Vector3(0f, 0f, -5f);
		Material shadowMaterial = new Material(Shader.Find("Lighting/Platform_Shadow"));
		shadowMeshGO.AddComponent<MeshFilter>().sharedMesh = shadowMesh;
		shadowMeshGO.AddComponent<MeshRenderer>().sharedMaterial = shadowMaterial;
	}
	
	protected void GenerateCastShadowMesh() {
		// A single quad as large as the grid and centred on the origin, drawn with the cast shadow
		// shader.
		float xMin = grid.width * -0.5f;
		float xMax = grid.width * 0.5f;
		float yMax = grid.height * 0.5f;
		float yMin = grid.height * -0.5f;
		
		Mesh castShadowMesh = new Mesh();
		float depth = 0f;
		castShadowMesh.vertices = new Vector3[] {
			new Vector3(xMin, yMax, depth),
			new Vector3(xMax, yMax, depth),
			new Vector3(xMin, yMin, depth),
			new Vector3(xMax, yMin, depth)
		};
		castShadowMesh.triangles = new int[] {
			0, 1, 2,
			2, 1, 3
		};
		
		Material castShadowMaterial = new Material(Shader.Find("Lighting/Cast_Shadow"));
		castShadowMaterial.color = new Color(0.2f, 0.2f, 0.6f, 0f);
		
		float angle = themeSettings.lightingAngle;
		// Angle in degrees from straight up: 0 gives (0, 1) and 90 gives (1, 0); shaders read it
		// as a global vector.
		Vector3 lightingDirection = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);
		Shader.SetGlobalVector("_LightingDirection", lightingDirection);
		
		GameObject castShadows = new GameObject("castShadows");
		castShadows.AddComponent<MeshFilter>().sharedMesh = castShadowMesh;
		castShadows.AddComponent<MeshRenderer>().sharedMaterial = castShadowMaterial;
		castShadows.transform.position = new Vector3(0f, 0f, 2.75f);
	}
	
	protected void LogLevelEvent(float levelCompletion, float completion, float fooCompletion, float unbiasedCompletion, int stars, bool quit) {
		if (_eventLogged) {
			return;
		}
		// The flag is set before the progress check, so even an unlogged level is not retried
		// later.
		_eventLogged = true;
		
		if (!_TEMP_Progress.initialized) {
			return;
		}
		// FinishGame passes totalCount as completion, filteredCount as fooCompletion and rawCount
		// as unbiasedCompletion.
		LevelEndData levelEndData = _TEMP_Progress.FinishLevel(_levelIndex, _levelId, levelCompletion, fooCompletion, completion);
		
		// build up board layout
		StringBuilder builder = new StringBuilder(pathPoints.Length);
		for (int i = 0; i < pathPoints.Length; i++) {
			builder.Append(pathPoints[i].pointIndex);
		}
		ulong boardLayout = ulong.Parse(builder.ToString());
		
		if (!singleScreen) {
			SZ3Analytics.FinishLevelEvent(levelEndData.firstCompletion, _levelIndex + 1, !quit, completion, fooCompletion, unbiasedCompletion, _continueCount, _rewindCount, Time.time - _startTime, boardLayout, _killedZombieCount, levelEndData.foo95Attempts, levelEndData.attempts);
		} else {
			SZ3Analytics.FinishSingleLevelEvent(_levelId, !quit, fooCompletion, Time.time - _startTime);
		}
		
		// torrent profiling
		SZ3Analytics.ZombiesKilledEvent(_killedZombieCount);

		SZ3Achievements.ReportAchievements();
	}
	
	protected void OnProgressSynced(bool levelChanged) {
		// If synced progress is behind this level's index, the player data does not match and the
		// menu is reloaded.
		if (_TEMP_Progress.progress.currentLevel < _levelIndex) {
			// not the right player data, so go back to beginning to start over
			Application.LoadLevel("menu");
		}
	}
}
