/*
 * Each fact builds game objects in code, advances time with PlayerLoop.Step or RunSeconds, and
 * asserts on the state left behind. xUnit makes a new instance for every fact, so the constructor
 * resets PlayerLoop before each one. The sound facts count the playing AudioSources on the
 * _SFXManager object to tell what is heard.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's core through the game's own code: sounds, saving, pooling and timed constructs.
public class CoreEngineTests
{
	public CoreEngineTests() { PlayerLoop.Reset(); }

	/// <summary>
	/// SetParent with false keeps the local transform values that are set on the object; a null
	/// parent leaves the object at the root.
	/// </summary>
	static SaveableObject Construct(string name, Transform parent, int index)
	{
		var o = new GameObject(name).AddComponent<SaveableObject>();
		o.objectIndex = index;
		o.transform.SetParent(parent, false);
		return o;
	}

	[Fact]
	public void SoundManagerPlaysACollectionsSoundForItsClipLengthAndStopsALoopOnRequest()
	{
		SFXManager.Initialize();
		var sounds = ScriptableObject.CreateInstance<SoundCollection>();
		sounds.soundEffects = new[] { new SoundEffect { name = "shot", sound = Resources.Load<AudioClip>("Sounds/shot") } };
		new GameObject("sfx").AddComponent<SFXLoader>().collections = new[] { sounds };
		var sources = GameObject.Find("_SFXManager").GetComponents<AudioSource>();
		PlayerLoop.Step();

		var shot = sounds.PlaySound("shot");
		Assert.True(shot.active);
		// One source plays at 0.5 s and none plays by 1.2 s, so the shot clip lasts more than 0.5
		// s and at most 1.2 s.
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, sources.Count(a => a.isPlaying));
		PlayerLoop.RunSeconds(0.7f);
		Assert.False(shot.active);
		Assert.Equal(0, sources.Count(a => a.isPlaying));

		var loop = SFXManager.PlaySound("shot", true);
		PlayerLoop.RunSeconds(3f);
		Assert.True(loop.active);
		// The loop outlasts its clip, and Stop silences it without a frame being stepped.
		loop.Stop();
		Assert.Equal(0, sources.Count(a => a.isPlaying));

		var slow = SFXManager.PlaySound("shot", false, 0.5f, 0.5f); // heard from 0.5 s on, for two seconds
		// It is heard from 0.5 s for 2 s, so it is still playing at the 2 s check and has ended at
		// 2.5 s, before the 2.7 s check.
		PlayerLoop.RunSeconds(2f);
		Assert.True(slow.active);
		Assert.Equal(1, sources.Count(a => a.isPlaying));
		PlayerLoop.RunSeconds(0.7f);
		Assert.False(slow.active);
	}

	[Fact]
	public void WithEverySourceBusyALimitedSoundWhoseSourceWasTakenPlaysAgainOnAnother()
	{
		SFXManager.Initialize();
		var alarm = new SoundEffect { name = "alarm", sound = Resources.Load<AudioClip>("Sounds/alarm"), limitAmount = true };
		// A 3 s alarm outlasts the 1.5 s run below; the shots, which are over by 1.2 s, do not.
		alarm.sound.length = 3f;
		SFXManager.AddSounds(new[] { alarm, new SoundEffect { name = "shot", sound = Resources.Load<AudioClip>("Sounds/shot") } });
		var sources = GameObject.Find("_SFXManager").GetComponents<AudioSource>();

		SFXManager.PlaySound("alarm");
		for (int i = 0; i < SFXManager.maxActiveSounds; i++) SFXManager.PlaySound("shot"); // the last shot takes the alarm's source
		SFXManager.PlaySound("alarm");
		PlayerLoop.RunSeconds(1.5f);
		// Single throws unless exactly one source is playing.
		Assert.Same(alarm.sound, sources.Single(a => a.isPlaying).clip);
	}

	[Fact]
	public void StarSettingsLoadFromTheGameDataAndStandApartFromTheOtherSpawnSettings()
	{
		var stars = StarSettings.LoadSettings("Stars");
		var list = StarSettings.LoadSettingsList();
		Assert.Contains(stars, list);
		Assert.Equal(125, stars.TwoStarPoints(100));
	}

	[Fact]
	public void SavedLevelObjectsAreReadBackIntoFreshCopiesWithParentAndPlace()
	{
		var crate = Construct("crate", null, 0);
		crate.transform.position = new Vector3(2f, 0f, 0f);
		var lid = Construct("lid", crate.transform, 1);
		lid.transform.localPosition = new Vector3(0f, 1f, 0f);
		lid.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		var stream = new MemoryStream();
		var writer = new BinaryWriter(stream);
		crate.SerializeData(writer);
		lid.SerializeData(writer);

		var prefab = Construct("construct", null, 0);
		// Rewind the stream, because the writer left it at its end.
		stream.Position = 0;
		var reader = new BinaryReader(stream);
		var loaded = new[] { (SaveableObject)Object.Instantiate(prefab), (SaveableObject)Object.Instantiate(prefab) };
		// Each copy reads one record in the order they were written, and the second loop starts
		// only after both copies have been read.
		foreach (var o in loaded) o.DeserializeData(reader, prefab.versionNumber);
		foreach (var o in loaded) o.OnDeserialized(loaded);

		Assert.Same(loaded[0].transform, loaded[1].transform.parent);
		// The lid sits at (2,0,0)+(0,1,0)=(2,1,0). Its local forward (0,0,1), turned 90° about y,
		// is (1,0,0), so TransformPoint gives (3,1,0).
		Assert.True(Vector3.Distance(new Vector3(2f, 1f, 0f), loaded[1].transform.position) < 1e-4f);
		Assert.True(Vector3.Distance(new Vector3(3f, 1f, 0f), loaded[1].transform.TransformPoint(Vector3.forward)) < 1e-4f);
	}

	[Fact]
	public void RecyclerHandsOutPooledCopiesAndTakesBackTheLeastRecentWhenFull()
	{
		var pool = new GameObject("pool").transform;
		var bullet = new GameObject("bullet").AddComponent<RecycleableObject>();
		bullet.CreateRecycler(2, false, pool);
		Assert.Equal(2, pool.childCount);
		Assert.False(pool.GetChild(0).gameObject.activeSelf);

		var first = bullet.GetNext();
		var second = bullet.GetNext();
		Assert.NotSame(bullet, first);
		Assert.True(first.gameObject.activeInHierarchy);
		// With both copies handed out, the copy that was handed out least recently comes back.
		Assert.Same(first, bullet.GetNext());

		second.Free();
		Assert.False(second.gameObject.activeSelf);
		// Assert.Equal uses the exact Equals, not the tolerant ==.
		Assert.Equal(new Vector3(-1000f, -1000f, -1000f), second.transform.position);
	}

	[Fact]
	public void TimedConstructFiresItsAttachedNodeInScaledTimeAndRewindUndoesIt()
	{
		var prefab = new GameObject("trap");
		var timer = prefab.AddComponent<AutoActivationNode>();
		var wall = new GameObject("wall").AddComponent<DestroyNode>();
		wall.transform.SetParent(prefab.transform);
		timer.activateDelay = 1f;
		timer.attachedNodes = new ConstructNode[] { wall };
		wall.attachedNodes = new ConstructNode[0];
		prefab.SetActive(false);

		var trap = (GameObject)Object.Instantiate(prefab);
		trap.SetActive(true);
		var copy = trap.transform.GetChild(0).gameObject;
		copy.GetComponent<DestroyNode>().StartTurn();
		Time.timeScale = 0.5f;
		// At a timeScale of 0.5, the 1 s delay takes 2 s of RunSeconds time, so the wall is still
		// standing at 1.9 s and gone by 2.1 s.
		PlayerLoop.RunSeconds(1.9f);
		Assert.True(copy.activeSelf);
		PlayerLoop.RunSeconds(0.2f);
		Assert.False(copy.activeSelf);
		// The original wall stays active, so the copy's timer was linked to its own copied child.
		Assert.True(wall.gameObject.activeSelf);
		copy.GetComponent<DestroyNode>().Rewind();
		Assert.True(copy.activeSelf);
	}
}
