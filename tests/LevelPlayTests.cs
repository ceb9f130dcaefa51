using System.IO;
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
		stream.Position = 0;
		return new Grid(new BinaryReader(stream));
	}

	[Fact]
	public void GridFromLevelBytesGivesOneMergedColliderPerBlock()
	{
		Grid grid = LevelGrid();
		Assert.Equal(GridSpaceOrientation.Top_Left_Special, grid[new GridPoint(2, 2)]);

		var colliders = grid.GenerateColliders(0, false);
		BoxCollider block = Assert.Single(colliders);
		Assert.Equal(new Vector3(0f, -0.5f, 0f), block.transform.position);
		Assert.Equal(new Vector3(3f, 2f, 30f), block.size);

		RaycastHit hit;
		Assert.True(Physics.Raycast(new Vector3(0f, 5f, 0f), Vector3.down, out hit, 10f, 1));
		Assert.Equal(0.5f, hit.point.y, 3);
		Assert.Equal(5, grid.GenerateColliders(0, true).Count); // the block and the four borders
	}

	static Zombie SpawnZombie(Vector3 position)
	{
		var z = (Zombie)Object.Instantiate(Resources.Load<Zombie>("Zombies/Zombie"));
		z.transform.position = position;
		z.Spawn(new GridPoint(0, 0));
		z.FinalizeSpawn();
		return z;
	}

	[Fact]
	public void ExplosionKillsTheZombiesInItsRadiusAndTellsTheLevel()
	{
		Explosion.LoadParticle();
		Zombie near = SpawnZombie(new Vector3(2f, 0f, 0f)), far = SpawnZombie(new Vector3(12f, 0f, 0f));
		int killed = 0;
		near.onKilled = far.onKilled = (z, bonus, pos) => killed++;
		Vector3 heard = Vector3.zero;
		System.Action<Vector3> onExplosion = p => heard = p;
		Explosion.onExplosion += onExplosion;

		Explosion.CreateExplosion(new Vector3(0f, 1f, 0f), 5f, 10f, null, null);
		Explosion.onExplosion -= onExplosion;

		Assert.Equal(1, killed);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		Assert.True(near.ragdoll.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, 1f, 0f), heard);
	}

	// The HUD's point manager, counting kills of the given zombie for the level's goal.
	static UIPointManager PointManager(Zombie zombie)
	{
		var go = new GameObject("points");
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
		floor.GenerateColliders(0, false);
		Zombie zombie = SpawnZombie(new Vector3(1f, 0f, 0f));
		bool killed = false;
		zombie.onKilled = (z, bonus, pos) => killed = true;

		var prefab = Resources.Load<Bullet>("Bullets/Bullet");
		BulletPathDrawer path = prefab.bulletMoveSettings.GetPathDrawer(new GameObject("character").transform, prefab, PointManager(Resources.Load<Zombie>("Zombies/Zombie")));
		Vector3 muzzle = new Vector3(-8f, 0f, 0f), reticle = new Vector3(-4f, -4f, 0f);
		path.Draw(muzzle, reticle);
		Assert.Equal(new Vector3(-4f, -4f, 0f), path.points[0].end);
		Assert.True(zombie.targeted);

		var bullet = (Bullet)Object.Instantiate(prefab);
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
		cells[new GridPoint(10, 5)] = GridSpaceOrientation.Alone;
		var stream = new MemoryStream();
		cells.Serialize(new BinaryWriter(stream));
		stream.Position = 0;
		var crates = new DestructibleBlockGrid(new BinaryReader(stream));
		ThemeSettings theme = ThemeSettings.LoadSettings("Theme_City");
		crates.Initialize(LevelItemSettings.settings.destructibleBlockPrefab, theme.destructibleCollection, theme.destructibleCollectionDestroyed);
		DestructibleBlock crate = Object.FindObjectOfType<DestructibleBlock>();
		Assert.Equal(new Vector3(0.5f, 0.5f, 0f), crate.transform.position);
		crates.StartTurn();

		var bullet = (Bullet)Object.Instantiate(Resources.Load<Bullet>("Bullets/Bullet"));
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
