/*
 * Pools three kinds of flame effect and routes their trigger contacts to game objects. Each
 * Create*Flame call takes an instance from a recycler that LoadAssets sets up, sizes it, and
 * starts particles, a looping sound and a coroutine that keeps the flame on its parent. When the
 * duration ends or the parent is destroyed, the coroutine stops the particles and frees the
 * instance, and OnFree stops the sound and lowers the shared count.
 */
using UnityEngine;
using System.Collections;

public class Flame : RecycleableObject
{
	/// <summary>
	/// Counts live flames with a non-negative duration; a flame with a negative duration is neither
	/// added nor removed.
	/// </summary>
	static public int activeFlames { get; protected set; }

	static protected FlameCapsule _flameCapsulePrefab;
	static protected FlameBox _flameBoxPrefab;
	static protected FlameBox _flameBoxNoCollisionPrefab;

	/// <summary>
	/// Must run before any Create*Flame call, since those calls use the prefab fields set here.
	/// </summary>
	static public void LoadAssets()
	{
		_flameCapsulePrefab = (Resources.Load("Particles/Flame_Capsule") as GameObject).GetComponent<FlameCapsule>();
		_flameCapsulePrefab.CreateRecycler(true);

		_flameBoxPrefab = (Resources.Load("Particles/Flame_Box") as GameObject).GetComponent<FlameBox>();
		_flameBoxPrefab.CreateRecycler(true);
		
		_flameBoxNoCollisionPrefab = (Resources.Load("Particles/Flame_Box_No_Collision") as GameObject).GetComponent<FlameBox>();
		_flameBoxNoCollisionPrefab.CreateRecycler(true);

		activeFlames = 0;
	}
	
	static public void FreeAssets()
	{
		_flameCapsulePrefab.DestroyRecycler();
		_flameCapsulePrefab = null;
		
		_flameBoxPrefab.DestroyRecycler();
		_flameBoxPrefab = null;
		
		_flameBoxNoCollisionPrefab.DestroyRecycler();
		_flameBoxNoCollisionPrefab = null;
		
		activeFlames = 0;
	}

	static public void RecycleNonPermanentFlames()
	{
	}

	static public FlameCapsule CreateCapsuleFlame(Transform parent, Vector3 localPos, float radius, float height, float duration, bool matchRotation = true)
	{
		FlameCapsule flame = _flameCapsulePrefab.GetNext() as FlameCapsule;
		flame.Create(parent, localPos, radius, height, duration, matchRotation);
		return flame;
	}

	static public FlameBox CreateBoxFlame(Transform parent, Vector3 localPos, Vector3 size, float duration, bool matchRotation = true)
	{
		FlameBox flame = _flameBoxPrefab.GetNext() as FlameBox;
		flame.Create(parent, localPos, size, duration, matchRotation);
		return flame;
	}
	
	static public FlameBox CreateBoxFlameNoCollision(Transform parent, Vector3 localPos, Vector3 size, float duration, bool matchRotation = true)
	{
		FlameBox flame = _flameBoxNoCollisionPrefab.GetNext() as FlameBox;
		flame.Create(parent, localPos, size, duration, matchRotation);
		return flame;
	}

	/// <summary>
	/// Acts on only the first component found, in this order: fire activation node, zombie fire
	/// node, zombie collision, puppy. A collider with none of them is ignored.
	/// </summary>
	static public void OnFlameCollision(Vector3 pos, Collider c)
	{
		var puzzleFire = c.GetComponent<FireActivationNode>();
		if (puzzleFire)
		{
			puzzleFire.Activate();
			return;
		}

		var zombieFire = c.GetComponent<ZombieFireNode>();
		if (zombieFire)
		{
			zombieFire.OnFlameContact();
			return;
		}
		
		var zombieCollision = c.GetComponent<ZombieCollision>();
		if (zombieCollision)
		{
			zombieCollision.Flame(pos);
			return;
		}

		var puppy = c.GetComponent<LevelGoalItemPuppy>();
		if (puppy)
		{
			puppy.Flame();
			return;
		}
	}

	/// <summary>
	/// The parent's collider, which OnTriggerEnter skips so a flame does not react to the object it
	/// is attached to.
	/// </summary>
	protected Collider _ignore;
	protected ParticleSystem _particle;
	protected SoundReference _sound;
	protected float _duration;

	protected override void Awake()
	{
		base.Awake();
		_particle = GetComponent<ParticleSystem>();		
	}

	void OnTriggerEnter(Collider c)
	{
		if (_ignore == c)
			return;
		
		OnFlameCollision(transform.position, c);
	}
	
	public void Create(Transform parent, Vector3 localPosition, float duration, bool matchRotation)
	{
		_ignore = parent.GetComponent<Collider>();
		
		_particle.Stop(true);
		_particle.Play(true);
		
		if ( duration >= 0.0f)
			++activeFlames;

		_sound = SFXManager.PlaySound("flame", true);
		StartCoroutine(DelayedDeactivate(parent, localPosition, duration, matchRotation));
	}
	
	public override void OnFree()
	{
		base.OnFree();

		if (_duration >= 0.0f)
			--activeFlames;

		_sound.Stop();
	}
	
	protected IEnumerator DelayedDeactivate(Transform parent, Vector3 localPosition, float duration, bool matchRotation)
	{
		_duration = duration;
		
		float d = 0.0f;
		// A negative duration loops until the parent is gone. Otherwise, for example, a duration
		// of 2 at 60 frames per second runs about 120 frames.
		while (duration < 0.0f || d < duration)
		{
			if (!parent)
				break;
			// With matchRotation the offset is in parent space and follows the parent's rotation
			// and scale. Otherwise it is a world offset, and the flame's rotation is left as it
			// is.
			if (matchRotation)
			{
				_transform.position = parent.TransformPoint(localPosition);
				_transform.rotation = parent.rotation;
			}
			else
			{
				_transform.position = parent.position + localPosition;
			}
			
			d += Time.deltaTime;
			yield return 0;
		}
		
		_particle.Stop(true);
		Free();
	}
}
