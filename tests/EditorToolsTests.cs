/*
 * Drives level authoring and the debug tools through the scenes SceneBuilder builds. Open sets the
 * edited level, builds the level editor scene and returns its LevelSettings, whose grid, spawns,
 * path and selections the tests change and then check in play after running the loop. Helpers
 * place SaveableText items on grid cells, make rectangular selections, wall in a room and hang
 * bones on a zombie for fire-node sampling. The later tests load the first scene and work the menu
 * cheats, the challenge picker, the validity check and the test scripts.
 */
#define UNITY_EDITOR // the test does the editor's part: its calls to the editor-only sampling stay
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 35 (level authoring: a test does the Unity editor's part) and 36 (debug tools).
public class EditorToolsTests : IDisposable
{
	public EditorToolsTests()
	{
		// Each test gets a fresh data folder and registers the scenes. Each test then builds the
		// scene it needs itself: the editor through Open, or the first scene through StartGame.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("editor").FullName);
		PlayerLoop.Reset();
		SceneBuilder.Register();
	}

	public void Dispose()
	{
		// the scene ends as Unity ends it (OnDestroy: the cameras leave the input manager's list)
		foreach (GameObject g in Object.FindObjectsOfType<GameObject>())
			Object.DestroyImmediate(g);
		PlayerLoop.Reset();
	}

	static LevelSettings Open(string level)
	{
		// The level name is set before Build, which builds the editor scene around it.
		SceneBuilder.editedLevel = level;
		SceneBuilder.Build(SceneBuilder.levelEditor);
		return Object.FindObjectOfType<LevelSettings>();
	}

	[Fact]
	public void LevelSettingsPlaysTheLevelInPlace()
	{
		Open("level_1");
		// One second of play is enough for the level to build its path points and spawn zombies in
		// the editor scene.
		PlayerLoop.RunSeconds(1f);
		LevelManager m = Object.FindObjectOfType<LevelManager>();
		Assert.NotEmpty(m.pathPoints);
		Assert.NotEmpty(Object.FindObjectsOfType<Zombie>());
	}

	[Fact]
	public void AnalysisWritesTheSpawnWeightsThePlayedLevelLoads()
	{
		LevelSettings s = Open("level_1");
		for (int y = 2; y < 20; y++) // a wall past the first firing point's section
			s.grid[new GridPoint(26, y)] = s.grid[new GridPoint(27, y)] = GridSpaceOrientation.Alone;
		// The new name makes the analysis write its weights under "edited_level" instead of
		// level_1's folder.
		s.levelName = "edited_level";
		s.AnalyzeLevel();
		// the first firing point's weights: the 6 spawn cells of its own section, then the 12 of the two behind the wall
		byte[] w = File.ReadAllBytes(Path.Combine(Application.dataPath, "Resources", LevelSpawnManager.settingsDirectory + "edited_level", "weights_0.bytes"));
		// There is one byte per spawn cell: 6 in the first section and 12 behind the wall. Every
		// cell behind the wall weighs less than each cell of the first section.
		Assert.Equal(18, w.Length);
		Assert.True(w.Skip(6).Max() < w.Take(6).Min());
		PlayerLoop.RunSeconds(1f);
		Assert.NotEmpty(Object.FindObjectsOfType<Zombie>());
	}

	static Transform Item(LevelSettings s, int x)
	{
		LevelBaseSettings b = s.spawnManager.settings;
		Transform t = new GameObject("item").AddComponent<SaveableText>().transform;
		t.SetParent(s.transform, false);
		// The item is placed at cell (x, 3) using the current base settings' width, height and
		// scale, so it lands inside the section that holds column x.
		t.position = GridUtils.PositionAtPoint(b.width, b.height, new GridPoint(x, 3), b.scale);
		return t;
	}

	[Fact]
	public void RemovingASectionShrinksPathSpawnsGridsAndItemsTogether()
	{
		LevelSettings s = Open("level_2");
		LevelBaseSettings two = LevelBaseSettings.LoadSettings("Areas_2");
		// The items stand at columns 2, 13 and 24, one in each of the first three sections.
		Transform left = Item(s, 2), removed = Item(s, 13), right = Item(s, 24);
		int spawns = s.spawnManager.zombieSpawns[0].spawns.spawnCount;

		Assert.True(s.RemoveSections(two, new[] { 1 }));
		// Unity finishes a Destroy only after the frame, so one step is needed before the removed
		// item compares equal to null.
		PlayerLoop.Step();
		Assert.True(removed == null);
		Assert.Equal(GridUtils.PositionAtPoint(two.width, two.height, new GridPoint(2, 3), two.scale), left.position);
		// The item at column 24 moves eleven columns left, to 13, which is one section. The item
		// in section 0 keeps column 2.
		Assert.Equal(GridUtils.PositionAtPoint(two.width, two.height, new GridPoint(13, 3), two.scale), right.position);
		Assert.Equal(2, s.path.collections);
		Assert.Equal(two.physicalWidth, s.grid.width);
		// The removed section held 6 spawn cells, and the path drops to 2 collections.
		Assert.Equal(spawns - 6, s.spawnManager.zombieSpawns[0].spawns.spawnCount);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(2, Object.FindObjectOfType<LevelManager>().pathPoints.Length);
	}

	[Fact]
	public void RemovingASectionKeepsTheColumnsPastTheLastWholeSection()
	{
		LevelData d; // the game's file of level 1: its grid has a border of 5 round the sections
		using (BinaryReader reader = new BinaryReader(new MemoryStream(Resources.Load<TextAsset>("LevelData/level_1").bytes)))
			d = new LevelData(reader);
		// The section width is taken from Areas_2's physicalSegmentWidth. Because of the border,
		// the grid width is not a whole number of sections.
		int section = LevelBaseSettings.LoadSettings("Areas_2").physicalSegmentWidth, width = d.grid.width;
		Assert.NotEqual(0, width % section);

		// The grid shrinks by exactly one section, and the right border still has its floor at row
		// 5.
		d.grid.RemoveSections(new[] { 1 }, section);
		Assert.Equal(width - section, d.grid.width);
		Assert.NotEqual(GridSpaceOrientation.None, d.grid[new GridPoint(d.grid.width - 1, 5)]); // the floor in the right border
	}

	static GridSelection Cells(int x, int y, int w, int h)
	{
		// The end is inclusive. For example, Cells(5, 0, 3, 4) covers columns 5 to 7 and rows 0 to
		// 3.
		return new GridSelection { start = new GridPoint(x, y), end = new GridPoint(x + w - 1, y + h - 1), width = w, height = h };
	}

	[Fact]
	public void SelectionsMoveAndDuplicateGridSpawnsAndItems()
	{
		LevelSettings s = Open("level_1");
		LevelSettingsSelections sel = s.selections_data;
		LevelSpawns spawns = s.spawnManager.zombieSpawns[0].spawns;
		Transform item = Item(s, 6);
		Vector3 at = item.position;

		sel.AddSelection(Cells(5, 0, 3, 4));
		// The selection moves up three rows. The spawn at (5,1) ends at (5,4); in the grid the
		// move shows as six rows at column 10, and the item rises 6 units.
		sel.ShiftSelection(s.transform, s.grid, s.destructibleGrid, s.spawnManager, Cells(5, 3, 3, 4), 0);
		Assert.True(spawns[new GridPoint(5, 4)]);
		Assert.False(spawns[new GridPoint(5, 1)]);
		Assert.Equal(GridSpaceOrientation.None, s.grid[new GridPoint(10, 0)]);
		Assert.NotEqual(GridSpaceOrientation.None, s.grid[new GridPoint(10, 6)]);
		Assert.Equal(at + new Vector3(0f, 6f, 0f), item.position);

		// Duplicating leaves the original spawn in place and adds one at (16,4). The grid is
		// filled at (32,6), and the copy becomes a second selection.
		sel.DuplicateSelection(s.grid, s.destructibleGrid, s.spawnManager, Cells(16, 3, 3, 4), 0);
		Assert.True(spawns[new GridPoint(16, 4)] && spawns[new GridPoint(5, 4)]);
		Assert.NotEqual(GridSpaceOrientation.None, s.grid[new GridPoint(32, 6)]);
		Assert.Equal(2, sel.count);
	}

	[Fact]
	public void EditedSpawnsKeepTheirCellsWhenTheLevelGrows()
	{
		LevelSettings s = Open("level_1");
		LevelSpawns spawns = s.spawnManager.zombieSpawns[0].spawns;
		int count = spawns.spawnCount;
		spawns[new GridPoint(0, 5)] = true;
		spawns[new GridPoint(5, 1)] = false;

		// Changing to Areas_3 gives 5 sections. The count is unchanged because one spawn was added
		// and one removed, and both edits are still in place.
		s.spawnManager.settings = LevelBaseSettings.LoadSettings("Areas_3");
		Assert.Equal(5, spawns.segmentCount);
		Assert.Equal(count, spawns.spawnCount);
		Assert.True(spawns[new GridPoint(0, 5)] && spawns[new GridPoint(6, 1)]);
		Assert.False(spawns[new GridPoint(5, 1)]);
	}

	// level 1 with walls round the cells from 2 to 12
	static LevelSettings Room()
	{
		LevelSettings s = Open("level_1");
		for (int i = 2; i <= 12; i++)
			s.grid[new GridPoint(2, i)] = s.grid[new GridPoint(12, i)] = s.grid[new GridPoint(i, 12)] = GridSpaceOrientation.Alone;
		return s;
	}

	[Fact]
	public void PhysicsSimulatorSimulatesABouncingPointAndPlaysItBack()
	{
		LevelSettings s = Room();
		PhysicsSimulator sim = new GameObject("simulator").AddComponent<PhysicsSimulator>();
		sim.Init(s);
		GridPhysicsPoint point = new GameObject("point").AddComponent<GridPhysicsPoint>();
		// Equal steps on both axes fire the point diagonally. Simulate records the flight, and
		// Playback replays it and calls back at the end.
		point.Fire(GridPhysicsObject.unitsPerTick, GridPhysicsObject.unitsPerTick, new GridPoint(5, 3));
		sim.Simulate(point);

		bool done = false;
		sim.Playback(() => done = true);
		PlayerLoop.RunSeconds(0.5f);
		Assert.NotEqual(GridUtils.PositionAtPoint(s.grid.width, s.grid.height, new GridPoint(5, 3)), point.transform.position);
		// The loop stops at 600 steps, so a playback that never ends fails the next assertion.
		for (int i = 0; i < 600 && !done; i++)
			PlayerLoop.Step();
		Assert.True(done);
		GridPoint end = GridUtils.PointAtPosition(s.grid.width, s.grid.height, point.transform.position);
		Assert.InRange(end.x, 3, 11);
		Assert.InRange(end.y, 2, 11);
	}

	[Fact]
	public void PhysicsSimulatorBouncesAPointOffTheBoxItPushesUp()
	{
		LevelSettings s = Room();
		GridPhysicsBox box = new GameObject("box").AddComponent<GridPhysicsBox>();
		box.transform.SetParent(s.transform, false);
		Vector3 boxAt = box.transform.localPosition = GridUtils.PositionAtPoint(s.grid.width, s.grid.height, new GridPoint(5, 7));
		PhysicsSimulator sim = new GameObject("simulator").AddComponent<PhysicsSimulator>();
		sim.Init(s);
		GridPhysicsPoint point = new GameObject("point").AddComponent<GridPhysicsPoint>();
		// The box sits at (5,7), four rows above the point.
		point.Fire(0, GridPhysicsObject.unitsPerTick, new GridPoint(5, 3)); // straight up into the box
		float start = GridUtils.PositionAtPoint(s.grid.width, s.grid.height, new GridPoint(5, 3)).y, lowest = start;
		sim.Simulate(point);

		bool done = false;
		sim.Playback(() => done = true);
		// The lowest height is tracked each step, so the fall after the bounce is seen even if the
		// point rises again.
		for (int i = 0; i < 600 && !done; i++, lowest = Mathf.Min(lowest, point.transform.position.y))
			PlayerLoop.Step();
		Assert.True(done);
		// The box ends more than a unit above where it started, and the point falls at least half
		// a unit below its start.
		Assert.True(box.transform.position.y > boxAt.y + 1f);
		Assert.True(lowest < start - 0.5f); // back down
	}

	static T Bone<T>(Transform parent, string name) where T : Component
	{
		T t = new GameObject(name).AddComponent<T>();
		t.transform.SetParent(parent, false);
		return t;
	}

	[Fact]
	public void SampleNodesGivesAFireNodePerRagdollJointWithACollider()
	{
		Zombie z = Object.Instantiate(Resources.Load<GameObject>("Zombies/Zombie")).GetComponent<Zombie>();
		ZombieJoint spine = Bone<ZombieJoint>(z.transform, "spine"), head = Bone<ZombieJoint>(spine.transform, "head");
		spine.jointName = "spine";
		head.jointName = "head";
		z.joints = new[] { spine, head };
		ZombieRagdoll r = z.ragdollPrefab = Object.Instantiate(z.ragdollPrefab);
		ZombieRagdollSection section = Bone<ZombieRagdollSection>(r.transform, "body");
		r.sections = new[] { section };
		// The ragdoll joints spine, head and arm share the zombie's joint names, but only spine
		// and head get a collider.
		section.ragdollJoints = new[] { "spine", "head", "arm" }.Select(n => Bone<ZombieRagdollJoint>(section.transform, n)).ToArray();
		foreach (ZombieRagdollJoint j in section.ragdollJoints)
			j.jointName = j.name;
		section.ragdollJoints[0].gameObject.AddComponent<CapsuleCollider>();
		section.ragdollJoints[1].gameObject.AddComponent<SphereCollider>().radius = 0.5f;

		z.fire.SampleNodes();
		// Sampling twice still leaves two nodes, so the second call replaces the nodes rather than
		// adding to them.
		z.fire.SampleNodes();
		Assert.Equal(2, z.GetComponentsInChildren<ZombieFireNode>().Length);
		ZombieFireNode[] nodes = z.fire.fireNodes;
		Assert.Same(head.transform, nodes[1].transform.parent);
		// The head node hangs from the head joint. Its sphere has a radius of 0.75 against the
		// collider's 0.5, and the two nodes are linked to each other.
		Assert.Equal(0.75f, nodes[1].GetComponent<SphereCollider>().radius);
		Assert.Equal(new[] { nodes[1] }, nodes[0].connectedNodes);
		Assert.Equal(new[] { nodes[0] }, nodes[1].connectedNodes);
	}

	static AnimationCurve Step(float from, float to)
	{
		// The curve holds `from` up to key time 14, changes between 14 and 16, and holds `to` up
		// to 30.
		return new AnimationCurve(new Keyframe(0f, from), new Keyframe(14f, from), new Keyframe(16f, to), new Keyframe(30f, to));
	}

	[Fact]
	public void MovesetSamplingMeasuresItsSegments()
	{
		AnimationSegmentFall jump = ScriptableObject.CreateInstance<AnimationSegmentFall>();
		jump.animationName = "jump";
		jump.fallStartFrame = 6;
		jump.fallEndFrame = 15;
		AnimationSegmentClip walk = ScriptableObject.CreateInstance<AnimationSegmentClip>();
		walk.movementType = AnimationMovementType.WALK;
		walk.data = ScriptableObject.CreateInstance<AnimationData>();
		walk.data.clipName = "walk";
		walk.data.speed = 2f;
		walk.data.rightFoot = Step(1f, 0f);
		walk.data.leftFoot = Step(0f, 1f);
		CharacterMoveset moveset = new CharacterMoveset { intros = new AnimationSegment[] { jump }, exits = new AnimationSegment[0], loop = walk };
		moveset.Sample(new GameObject("character").AddComponent<Animation>(), new GameObject("left").transform, new GameObject("right").transform, 0.05f);
		// With fall frames 6 to 15, the jump samples as 1 second long with a 0.3-second fall.
		Assert.Equal(1f, jump.length);
		Assert.Equal(0.3f, jump.fallLength, 4);
		Assert.Equal(0.5f, walk.length);
		// The walk loop samples as 0.5 s long and covers 0.1 in distance. Its whole distance takes
		// the whole loop.
		Assert.Equal(0.1f, walk.distance, 4);
		Assert.Equal(0.5f, walk.GetTimeToDistance(walk.distance), 4);
		// A footfall lies in the 0.2 to 0.3 window but none in 0.3 to 0.45.
		Assert.True(walk.CheckEvent(0.2f, 0.3f));
		Assert.False(walk.CheckEvent(0.3f, 0.45f));
		Assert.True(walk.CheckEvent(0.45f, 0.6f)); // a step into the next loop passes its first footfall
	}

	[Fact]
	public void PathEditingAddsMovesAndRemovesFiringPointsWithTheirPaths()
	{
		LevelSettings s = Open("level_1");
		PlayerPath path = s.path;
		// Adding a point gives section 1 two firing points and enables two paths from the first
		// point.
		path.AddPoint(1);
		Assert.Equal(2, path[1]);
		Assert.Equal(2, path.GetEnabledPathCount(0, 0));
		int cell = path[1, 1];
		// Moving the firing point up 4 units changes the cell stored for it.
		path.SetFiringPointPosition(1, 1, path.GetFiringPointPosition(1, 1) + new Vector3(0f, 4f, 0f));
		Assert.NotEqual(cell, path[1, 1]);

		// Removing the point brings section 1 back to one firing point and one path. The level
		// still plays with 2 path points.
		path.RemovePoint(1, 0);
		Assert.Equal(1, path[1]);
		Assert.Equal(1, path.GetEnabledPathCount(0, 0));
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(2, Object.FindObjectOfType<LevelManager>().pathPoints.Length);
		Assert.Equal(-1, new PlayerFiringPointCollection(path.settings, 1).GetRandomPathIndex(0, null)); // the last section has no path on
	}

	// the rules the editing rests on

	[Fact]
	public void SectionRemovalRefusesMismatchedSettingsAndBadSections()
	{
		LevelSettings s = Open("level_2");
		LevelBaseSettings two = LevelBaseSettings.LoadSettings("Areas_2");
		// Refused cases are the current settings themselves, a section number out of range, a
		// section listed twice, and a section width of 10. The path keeps its 3 collections, so a
		// refused removal changes nothing.
		Assert.False(s.RemoveSections(s.spawnManager.settings, new[] { 1 }));
		Assert.False(s.RemoveSections(two, new[] { 5 }));
		Assert.False(s.RemoveSections(two, new[] { 1, 1 }));
		two.segmentWidth = 10;
		Assert.False(s.RemoveSections(two, new[] { 1 }));
		Assert.Equal(3, s.path.collections);
	}

	[Fact]
	public void SelectionsMayNotOverlapNorLeaveTheGrid()
	{
		LevelSettings s = Open("level_1");
		LevelSettingsSelections sel = s.selections_data;
		sel.AddSelection(Cells(5, 0, 3, 4));
		sel.AddSelection(Cells(6, 2, 3, 4));
		// The second selection overlaps the first, so it is not added.
		Assert.Equal(1, sel.count);

		sel.AddSelection(Cells(16, 0, 3, 4));
		sel.DuplicateSelection(s.grid, s.destructibleGrid, s.spawnManager, Cells(17, 1, 3, 4), 0);
		// Duplicating the first selection onto the second is refused because they overlap, and
		// shifting it to column -1 is refused because it leaves the grid. The selections and the
		// spawn at (5,1) stay as they were.
		sel.ShiftSelection(s.transform, s.grid, s.destructibleGrid, s.spawnManager, Cells(-1, 0, 3, 4), 0);
		Assert.Equal(2, sel.count);
		Assert.Equal(5, sel[0].start.x);
		Assert.True(s.spawnManager.zombieSpawns[0].spawns[new GridPoint(5, 1)]);

		sel[0] = Cells(6, 0, 3, 4); // a step that overlaps only its own cells
		Assert.Equal(6, sel[0].start.x);
	}

	[Fact]
	public void FillingAnEmptyPocketStopsAtTheSideOfTheGrid()
	{
		LevelSettings s = Open("level_1");
		int w = s.grid.width;
		// Walls at (w-2,2) and (w-1,3) close off a pocket at (w-1,2) in the right corner. Filling
		// that pocket fills its cell, but the far-left cell of row 3 stays empty.
		s.grid[new GridPoint(w - 2, 2)] = s.grid[new GridPoint(w - 1, 3)] = GridSpaceOrientation.Alone; // a pocket in the right corner
		s.grid.FillGridAtIndex(GridUtils.PointToIndex(w, s.grid.height, new GridPoint(w - 1, 2)), true);
		Assert.NotEqual(GridSpaceOrientation.None, s.grid[new GridPoint(w - 1, 2)]);
		Assert.Equal(GridSpaceOrientation.None, s.grid[new GridPoint(0, 3)]);
	}

	// job 36: the debug tools

	static void StartGame()
	{
		Application.LoadLevel(SceneBuilder.firstScene);
		// Three seconds of play take the game from the first scene to the menu.
		PlayerLoop.RunSeconds(3f);
	}

	[Fact]
	public void UnlockAllLevelsAndCheatsRefillLivesAndGiveGold()
	{
		StartGame();
		Menu menu = Object.FindObjectOfType<Menu>();
		// Unlocking sets the level to 1000 and reloads the menu, which then has a new Menu object.
		menu.UnlockAllLevels();
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(1000, _TEMP_Progress.progress.currentLevel);
		Assert.NotSame(menu, Object.FindObjectOfType<Menu>());

		_TEMP_Progress.energy.Use();
		int gold = _TEMP_Progress.progress.gold.amount;
		UIPersistentElements.instance.EnergyCheat();
		// The energy cheat refills the lives and the currency cheat adds 50 gold.
		UIPersistentElements.instance.CurrencyCheat();
		Assert.True(_TEMP_Progress.energy.energyFull);
		Assert.Equal(gold + 50, _TEMP_Progress.progress.gold.amount);
	}

	[Fact]
	public void ChallengePickerPlaysTheChosenLevel()
	{
		StartGame();
		_TEMP_UITestChallenges picker = new GameObject("picker").AddComponent<_TEMP_UITestChallenges>();
		picker.numberInput = new GameObject("number").AddComponent<InputField>();
		// Showing the picker puts "0" in the field. After "1" is played, the game scene loads
		// singleLevels[1] and 1 is stored under TEMP_TESTCHALLENGENUMBER.
		picker.Show(null, 0f);
		Assert.Equal("0", picker.numberInput.text);

		picker.numberInput.text = "1";
		picker.PlaySelectedLevel();
		PlayerLoop.RunSeconds(3f);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal(_TEMP_Progress.levelsDirectory.singleLevels[1].levelId, LevelConfig.levelId);
		Assert.Equal(1, PlayerPrefs.GetInt("TEMP_TESTCHALLENGENUMBER"));
	}

	[Fact]
	public void ChallengePickerIgnoresWhatIsNotALevelNumber()
	{
		StartGame();
		_TEMP_UITestChallenges picker = new GameObject("picker").AddComponent<_TEMP_UITestChallenges>();
		picker.numberInput = new GameObject("number").AddComponent<InputField>();
		// The inputs are a word, a negative number and one past the last index. None of them loads
		// a level or stores a number.
		foreach (string text in new[] { "one", "-1", _TEMP_Progress.levelsDirectory.singleLevels.Length.ToString() })
		{
			picker.numberInput.text = text;
			picker.PlaySelectedLevel();
		}
		PlayerLoop.RunSeconds(3f);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("TEMP_TESTCHALLENGENUMBER"));
	}

	[Fact]
	public void ValidityCheckOpensTheMenuOfAGenuineBuild()
	{
		GameObject go = new GameObject("check");
		// The object stays inactive while the component is added and its field is set, so the
		// component's Awake runs only on SetActive(true) with invalidMessage already assigned.
		go.SetActive(false);
		GameObject message = go.AddComponent<_TEMP_CheckValid>().invalidMessage = new GameObject("invalid");
		go.SetActive(true);
		PlayerLoop.Step();
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(message.activeSelf);
		// After one step the menu is loaded, the invalid message is hidden and the global shader
		// LOD is 210.
		Assert.Equal(210, Shader.globalMaximumLOD);
	}

	[Fact]
	public void TestScriptsLogWhatTheyCheckAndTheAnimationFixEmptiesAnimations()
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured for one step, so the test scripts' logs can be matched
		// against the expected text.
		Console.SetOut(log);
		new GameObject("events").AddComponent<EventSystem>();
		new GameObject("input").AddComponent<_TEMP_InputTest>();
		new GameObject("angles").AddComponent<_TEMP_AngleCalculator>();
		GameObject refill = new GameObject("refill").AddComponent<_TEMP_Energy_Refill>().gameObject;
		PlayerLoop.Step();
		Console.SetOut(console);
		Assert.Matches("10\\s+angles.*\\s+1.5\\s+.*\\s+Callback Successful\\s+15\\s", log.ToString());
		Assert.Contains("False", log.ToString());
		// The refill object destroys itself within that one step.
		Assert.True(refill == null);

		Animation anim = new GameObject("anim").AddComponent<Animation>();
		anim.Play("walk");
		anim.Play("run");
		_TEMP_IL2CPPAnimationFix.AddAnimation(anim);
		// Cleanup removes every state of the registered animation. The second call, with nothing
		// registered since, must still run without error.
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		Assert.Empty(anim.Cast<AnimationState>());
		_TEMP_IL2CPPAnimationFix.CleanupAnimations(); // nothing registered since
	}
}
