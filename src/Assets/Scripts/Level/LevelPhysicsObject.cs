/*
 * Gives a level prop's rigidbody turn-based rewind and per-zombie-goal bonus tallies. Awake caches
 * components, and Start records the rigidbody's sleep threshold. FixedUpdate restores that
 * threshold while the object is on layer 9 and overrides it otherwise, and it ramps angular drag
 * with time spent moving. StartTurn snapshots transform and velocities so Rewind can tween back
 * and OnRewind can restore physics. Initialize must run before OnKillZombie, CollectPoints or
 * FixedUpdate, since they index the arrays it allocates.
 */
using System.IO;
using UnityEngine;

public class LevelPhysicsObject : SaveableAttachment, IRewindable
{
	public Renderer itemRenderer;
	/// <summary>
	/// Seconds of uninterrupted motion over which angular drag on layer 9 climbs from 0.05 to 10.
	/// </summary>
	public float moveTime = 3;
	public bool ignoreMoving;
	
	public bool dontDestroy;
	public bool dontDeactivate;
	
	protected Transform _transform;
	protected Rigidbody _rigidbody;
	protected Collider _collider;

	/// <summary>
	/// Seconds the body has been awake since its last collision, bullet hit or sleep.
	/// </summary>
	protected float _moveCounter;
	protected bool _activeLastTurn;

	protected Vector3 _lastTurnPosition;
	protected Vector3 _lastTurnRotation;
	protected Vector3 _lastTurnVelocity;
	protected Vector3 _lastTurnAngularVelocity;

	protected UIPointManager _pointManager;
	protected int[] _killedZombieCounts;
	protected UIPointDisplay[] _pointDisplays;
	protected ZombieGoal[] _zombieGoals;

	protected float _sleepThreshold;

	public override byte versionNumber
	{
		get
		{
			return 1;
		}
	}

	/// <summary>
	/// Uses Unity's overloaded null comparison, so this reads true once the GameObject has been
	/// destroyed.
	/// </summary>
	public bool destroyed
	{
		get
		{
			return gameObject == null;
		}
	}

	public bool rewinding
	{
		get;
		protected set;
	}

	/// <summary>
	/// True only on layer 9, with ignoreMoving off and a squared speed of at least 3.
	/// </summary>
	public bool moving
	{
		get
		{
			if (ignoreMoving)
			{
				return false;
			}

			if (gameObject.layer != 9)
			{
				return false;
			}

			if (Vector3.SqrMagnitude(_rigidbody.velocity) < 3)
			{
				return false;
			}

			return true;
		}
	}

	protected void Awake()
	{
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody>();
		_collider = GetComponent<Collider>();
	}

	protected void Start()
	{
		// Saved so FixedUpdate can put the original threshold back after the object returns to
		// layer 9.
		_sleepThreshold = _rigidbody.sleepThreshold;
	}

	protected void OnCollisionEnter()
	{
		_moveCounter = 0;
	}

	protected void Hit(BulletHitInfo info)
	{
		_moveCounter = 0;
	}

	protected void FixedUpdate()
	{
		// fix for crazy flying debris
		if (gameObject.layer != 9)
		{
			_rigidbody.angularDrag = 0;
			_rigidbody.sleepThreshold = 0.001f;
		}
		else if (_rigidbody.sleepThreshold != _sleepThreshold)
		{
			_rigidbody.sleepThreshold = _sleepThreshold;
		}

		// With moveTime 3: counter 0 gives t 1 and drag 0.05, counter 1.5 gives t 0.5 and drag
		// about 5.03, and counter 3 or more gives t 0 and drag 10.
		float t = Mathf.Clamp((moveTime - _moveCounter) / moveTime, 0, 1);
		if (gameObject.layer == 9)
		{
			_rigidbody.angularDrag = Mathf.Lerp(10, 0.05f, t);
		}

		// A sleeping body restarts the ramp, so drag starts again from 0.05 when it wakes.
		if (_rigidbody.IsSleeping())
		{
			_moveCounter = 0;
		}
		else
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
			_moveCounter += Time.deltaTime;
		}

		PositionPoints();
	}

	public void Initialize(UIPointManager manager, ZombieGoal[] goals)
	{
		_pointManager = manager;
		_zombieGoals = goals;
		_pointDisplays = new UIPointDisplay[_zombieGoals.Length];
		_killedZombieCounts = new int[_zombieGoals.Length];
	}

	/// <summary>
	/// Finds the first goal whose zombie name equals the killed zombie's name, and ignores kills
	/// that match no goal. The first counted kill for a goal takes a display from the manager;
	/// later kills update that display.
	/// </summary>
	public void OnKillZombie(Zombie z)
	{
		int ind = -1;
		for (int i = 0; i < _zombieGoals.Length; i++)
		{
			if (_zombieGoals[i].settings.zombie.name == z.name)
			{
				ind = i;
				break;
			}
		}

		if (ind == -1)
		{
			return;
		}

		_killedZombieCounts[ind]++;

		if (_pointDisplays[ind] == null)
		{
			_pointDisplays[ind] = _pointManager.GetBonusPoints();
			_pointDisplays[ind].Show(_killedZombieCounts[ind], 1, _zombieGoals[ind].color);
		}
		else
		{
			_pointDisplays[ind].SetPoints(_killedZombieCounts[ind], 1, _zombieGoals[ind].color);
		}

		PositionPoints();
	}

	public void CollectPoints()
	{
		// Hands each open display and its count to the manager, then releases the display; counts
		// reset for every goal, even one without a display.
		for (int i = 0; i < _pointDisplays.Length; i++)
		{
			if (_pointDisplays[i] != null)
			{
				_pointManager.CollectBonusPoints(_zombieGoals[i], _pointDisplays[i], _killedZombieCounts[i], 1);
				_pointDisplays[i] = null;
			}

			_killedZombieCounts[i] = 0;
		}
	}

	public override void SerializeData(BinaryWriter writer)
	{
		base.SerializeData(writer);
		writer.Write(ignoreMoving);
		writer.Write(dontDestroy);
		writer.Write(dontDeactivate);

	}

	/// <summary>
	/// Version 0 data ends before dontDeactivate, which then keeps its current value.
	/// </summary>
	public override void DeserializeData(BinaryReader reader, byte version)
	{
		base.DeserializeData(reader, version);
		ignoreMoving = reader.ReadBoolean();
		dontDestroy = reader.ReadBoolean();

		if (version < 1)
		{
			return;
		}

		dontDeactivate = reader.ReadBoolean();
	}

	/// <summary>
	/// Snapshot read later by Rewind and OnRewind; rotation is stored as Euler angles.
	/// </summary>
	public void StartTurn()
	{
		_activeLastTurn = gameObject.activeSelf;

		_lastTurnPosition = _transform.position;
		_lastTurnRotation = _transform.eulerAngles;
		_lastTurnVelocity = _rigidbody.velocity;
		_lastTurnAngularVelocity = _rigidbody.angularVelocity;
	}

	public void Rewind()
	{
		// An object that was inactive at turn start is deactivated here and not tweened.
		gameObject.SetActive(_activeLastTurn);

		if (!gameObject.activeSelf)
		{
			return;
		}

		// Physics is switched off so the tweens can move the body without the simulation acting on
		// it; OnRewind turns it back on.
		_rigidbody.detectCollisions = false;
		_rigidbody.isKinematic = true;
		_collider.enabled = false;

		// need to make sure rewinding is false after rewind timer.
		rewinding = true;

		GoKitLite.instance.positionTo(_transform, 1.5f, _lastTurnPosition, 0f, GoKitLiteEasing.Quadratic.EaseIn, false, false);
		// Both tweens last 1.5 seconds with no delay; only the rotation tween calls OnRewind when
		// it finishes.
		GoKitLite.instance.rotationTo(_transform, 1.5f, _lastTurnRotation, 0f, GoKitLiteEasing.Quartic.EaseIn, false, false).setCompletionHandler(OnRewind);
	}


	public void Deactivate()
	{
		_rigidbody.detectCollisions = false;
		_rigidbody.isKinematic = true;
		_collider.enabled = false;
	}

	/// <summary>
	/// Re-enables collisions and dynamics, then reapplies the velocities captured by StartTurn.
	/// </summary>
	protected void OnRewind()
	{
		_rigidbody.detectCollisions = true;
		_rigidbody.isKinematic = false;
		_collider.enabled = true;

		_rigidbody.velocity = _lastTurnVelocity;
		_rigidbody.angularVelocity = _lastTurnAngularVelocity;

		rewinding = false;
	}

	/// <summary>
	/// Lays the open displays in a row 3 units apart, centred on the body. ind ends as the open
	/// count minus one, so with three displays midPos is 3 units left and they sit at -3, 0 and +3
	/// before the manager converts each to a 2D position.
	/// </summary>
	protected void PositionPoints()
	{
		int ind = -1;
		for (int i = 0; i < _pointDisplays.Length; i++)
		{
			if (_pointDisplays[i] == null)
			{
				continue;
			}

			ind++;
		}

		Vector3 inc = new Vector3(3, 0, 0);

		Vector3 midPos = _rigidbody.position + inc * (-ind) * 0.5f;

		int cur = 0;
		for (int i = 0; i < _pointDisplays.Length; i++)
		{
			if (_pointDisplays[i] == null)
			{
				continue;
			}

			Vector2 pos = _pointManager.GetPointsPosition(midPos + inc * cur);
			_pointDisplays[i].SetPosition(pos);
			cur++;
		}
	}
}
