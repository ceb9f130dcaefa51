/*
 * Builds level pieces straight from the game's classes and drives them through PlayerLoop frames.
 * A grid written to level bytes and read back gives box colliders. Zombies spawned from the
 * Resources prefab are killed by explosions and by a fired bullet that follows its drawn path. A
 * destructible crate breaks on a bullet hit and is mended by a rewind. Particles and BulletBase
 * are loaded statically before anything that spawns effects or fires. Each test starts from
 * App.End, since xUnit builds a new instance per test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a level through the game's own grid, bullet, zombie, explosion and rewind code.
public class LevelPlayTests
{
	// a fresh start: no objects, no level chosen, no input manager yet
	public LevelPlayTests()
	{
		App.End();
	}

	// A 7x5 level grid holding one 3x2 block (cells 2..4 by 1..2), read back from its level bytes.
	static Grid LevelGrid()
	{
		var g = new Grid(7, 5);
		for (int x = 2; x <= 4; x++)
			for (int y = 1; y <= 2; y++)
				g[new GridPoint(x, y)] = GridSpaceOrientation.Alone;
		var stream = new MemoryStream();
		g.Serialize(new BinaryWriter(stream));
		// Rewinding to the start is needed here, or the reader would begin at the end of what was
		// just written.
		stream.Position = 0;
		return new Grid(new BinaryReader(stream));
	}

	[Fact]
	public void GridFromLevelBytesGivesOneMergedColliderPerBlock()
	{
		Grid grid = LevelGrid();
		// The cell written as Alone comes back as Top_Left_Special, so reading does not just
		// return the written values.
		Assert.Equal(GridSpaceOrientation.Top_Left_Special, grid[new GridPoint(2, 2)]);

		// Traced: the block spans cells 2..4 by 1..2, centre (3.5, 2), and the 7x5 grid's centre
		// is (3.5, 2.5), so the collider sits at (0, -0.5), sized 3 by 2 by 30.
		var colliders = grid.GenerateColliders(0, false);
		BoxCollider block = Assert.Single(colliders);
		Assert.Equal(new Vector3(0f, -0.5f, 0f), block.transform.position);
		Assert.Equal(new Vector3(3f, 2f, 30f), block.size);

		RaycastHit hit;
		// Layer mask 1 is layer 0; the ray from y 5 meets the block's top at -0.5 + 2/2 = 0.5.
		Assert.True(Physics.Raycast(new Vector3(0f, 5f, 0f), Vector3.down, out hit, 10f, 1));
		Assert.Equal(0.5f, hit.point.y, 3);
		Assert.Equal(5, grid.GenerateColliders(0, true).Count); // the block and the four borders
	}

	static Zombie SpawnZombie(Vector3 position)
	{
		var z = (Zombie)Object.Instantiate(Resources.Load<Zombie>("Zombies/Zombie"));
		z.transform.position = position;
		// Spawn and then FinalizeSpawn, in that order, before the zombie is used.
		z.Spawn(new GridPoint(0, 0));
		z.FinalizeSpawn();
		return z;
	}

	[Fact]
	public void ExplosionKillsTheZombiesInItsRadiusAndTellsTheLevel()
	{
		Explosion.LoadParticle();
		// Near is about 2.24 units from the blast point (0,1,0) and far about 12.04, so only near
		// lies within 5.
		Zombie near = SpawnZombie(new Vector3(2f, 0f, 0f)), far = SpawnZombie(new Vector3(12f, 0f, 0f));
		int killed = 0;
		// Both zombies share one counter, so a kill of far would make it 2.
		near.onKilled = far.onKilled = (z, bonus, pos) => killed++;
		ZombieRagdollSection body = near.ragdoll.sections[0];
		// The spine joint is added so the ragdoll has a named joint whose pose must match the
		// zombie's own child called spine.
		body.attachedJoint = body.ragdollJoints[0].gameObject.AddComponent<CharacterJoint>(); // a part the blast tears off
		body.ragdollJoints[0].jointName = "hips";
		ZombieRagdollJoint spine = new GameObject("spine").AddComponent<ZombieRagdollJoint>();
		spine.jointName = "spine";
		body.ragdollJoints = new[] { body.ragdollJoints[0], spine };
		Vector3 heard = Vector3.zero;
		System.Action<Vector3> onExplosion = p => heard = p;
		Explosion.onExplosion += onExplosion;

		Explosion.CreateExplosion(new Vector3(0f, 1f, 0f), 5f, 10f, null, null);
		// The event is static, so the handler is removed at once to keep it out of later tests.
		Explosion.onExplosion -= onExplosion;

		Assert.Equal(1, killed);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		Assert.True(near.ragdoll.gameObject.activeSelf);
		Assert.Equal(near.transform.Find("spine").position, spine.transform.position); // posed as the zombie stood
		Assert.Equal(new Vector3(0f, 1f, 0f), heard);
	}

	[Fact]
	public void AnAnchoredWeaponKeepsItsGripAsTheHandsTurn()
	{
		var weapon = new GameObject("weapon").AddComponent<WeaponAnchoring>();
		weapon.leftHand = new GameObject("leftHand").transform;
		weapon.rightHand = new GameObject("rightHand").transform;
		weapon.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
		weapon.anchorBias = 1f;
		// Two frames at 30 degrees with bias 1 let the weapon take its offset from the hands;
		// turning the hands to 10 then gives 10 + 30 = 40.
		PlayerLoop.RunFrames(2);
		weapon.leftHand.rotation = weapon.rightHand.rotation = Quaternion.Euler(0f, 0f, 10f);
		PlayerLoop.RunFrames(1);
		Assert.Equal(40f, weapon.transform.eulerAngles.z, 3);
	}

	// The HUD's point manager, counting kills of the given zombie for the level's goal.
	static UIPointManager PointManager(Zombie zombie)
	{
		var go = new GameObject("points");
		// Unity delays Awake of components added to an inactive object, so the point manager wakes
		// only after every display field is set.
		go.SetActive(false);
		var points = go.AddComponent<UIPointManager>();
		points.pointSplatter = new GameObject("splatter").AddComponent<UIPointSplatter>();
		points.pointDisplay = points.bonusDisplay = points.itemDisplay = new GameObject("point").AddComponent<UIPointDisplay>();
		points.pointSounds = ScriptableObject.CreateInstance<SoundCollection>();
		points.pointSounds.soundEffects = new SoundEffect[0];
		go.SetActive(true);
		var goal = new ZombieGoal { settings = ScriptableObject.CreateInstance<ZombieGoalSettings>(), needed = 1 };
		goal.settings.zombie = zombie;
		points.Initialize(new[] { goal }, new LevelGoal[0], new GameObject("camera").AddComponent<Camera>());
		return points;
	}

	[Fact]
	public void BulletFollowsItsDrawnPathOffTheFloorIntoTheZombie()
	{
		BulletBase.Initialize();
		BloodEffect.LoadParticle();
		BulletSparks.LoadParticle();
		var floor = new Grid(20, 10);
		for (int x = 0; x < 20; x++)
			floor[new GridPoint(x, 0)] = GridSpaceOrientation.Alone;
		// A floor row along y 0 of a 20x10 grid, for the drawn path to bounce off.
		floor.GenerateColliders(0, false);
		Zombie zombie = SpawnZombie(new Vector3(1f, 0f, 0f));
		bool killed = false;
		zombie.onKilled = (z, bonus, pos) => killed = true;

		var prefab = Resources.Load<Bullet>("Bullets/Bullet");
		Transform shooter = new GameObject("character").transform;
		BulletPathDrawer path = prefab.bulletMoveSettings.GetPathDrawer(shooter, prefab, PointManager(Resources.Load<Zombie>("Zombies/Zombie")));
		Vector3 muzzle = new Vector3(-8f, 0f, 0f), reticle = new Vector3(-4f, -4f, 0f);
		path.Draw(muzzle, reticle);
		Assert.Equal(new Vector3(-4f, -4f, 0f), path.points[0].end);
		Assert.True(zombie.targeted);
		Mesh arc = shooter.GetComponentInChildren<MeshFilter>().sharedMesh;
		// The largest triangle index is the last vertex, so the strip uses every vertex.
		Assert.Equal(arc.vertices.Length - 1, arc.triangles.Max()); // a strip over every segment's pair of vertices
		new ArcDrawer(shooter, 2, 0.25f, null).ApplySegmentChanges(0); // no segment set: nothing to repeat

		var bullet = (Bullet)Object.Instantiate(prefab);
		// The direction (4, -4) normalises to about (0.707, -0.707), down toward the floor.
		bullet.Fire(muzzle, (reticle - muzzle).normalized, GridUtils.GetGridBounds(20, 10), path);
		PlayerLoop.RunSeconds(0.2f);
		Assert.False(killed);
		PlayerLoop.RunSeconds(0.3f);

		Assert.True(killed);
		Assert.False(zombie.gameObject.activeSelf);
		PlayerLoop.RunSeconds(0.5f);
		Assert.False(BulletBase.bulletsActive);
	}
	[Fact]
	public void ABulletBreaksADestructibleCrateAndARewindMendsIt()
	{
		BulletBase.Initialize();
		BulletSparks.LoadParticle();
		var cells = new Grid(20, 10);
		// Traced: cell (10, 5) has centre (10.5, 5.5) and the grid's centre is (10, 5), so the
		// crate lands at (0.5, 0.5).
		cells[new GridPoint(10, 5)] = GridSpaceOrientation.Alone;
		var stream = new MemoryStream();
		cells.Serialize(new BinaryWriter(stream));
		stream.Position = 0;
		var crates = new DestructibleBlockGrid(new BinaryReader(stream));
		ThemeSettings theme = ThemeSettings.LoadSettings("Theme_City");
		crates.Initialize(LevelItemSettings.settings.destructibleBlockPrefab, theme.destructibleCollection, theme.destructibleCollectionDestroyed);
		DestructibleBlock crate = Object.FindObjectOfType<DestructibleBlock>();
		Assert.Equal(new Vector3(0.5f, 0.5f, 0f), crate.transform.position);
		// StartTurn comes before the shot, and the Rewind below is checked to restore the crate.
		crates.StartTurn();

		var bullet = (Bullet)Object.Instantiate(Resources.Load<Bullet>("Bullets/Bullet"));
		// Fired from x -5 along the crate's row, y 0.5.
		bullet.Fire(new Vector3(-5f, 0.5f, 0f), Vector3.right, GridUtils.GetGridBounds(20, 10), null);
		PlayerLoop.RunSeconds(0.3f);
		Assert.True(crate.destroyed);
		Assert.False(crate.GetComponent<Collider>().enabled);
		Assert.True(bullet.transform.position.x < -1f); // bounced back off the crate

		crates.Rewind();
		Assert.False(crate.destroyed);
		Assert.True(crate.GetComponent<Collider>().enabled);
	}
}
