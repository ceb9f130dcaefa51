using UnityEngine;
using System.Collections;
using System.IO;
using System;
using static GoKitLite;

/// <summary>
/// Controls back-and-forth movements of a platform.
/// </summary>
public class MovingPlatform : RewindableSaveableObject
{
  [Header ("Move Settings")]

  /// <summary>
  /// The type of movement.
  /// </summary>
  public PlatformMoveType moveType;

  /// <summary>
  /// Units to move.
  /// </summary>
  public int moveAmount;

  /// <summary>
  /// The serialized move settings.
  /// </summary>
  public SerializedGoKitSettings moveSettings;

  [Space (10)]
  [Header ("Rotate Settings")]

  /// <summary>
  /// Degrees to rotate.
  /// </summary>
  public int rotateAmount;

  /// <summary>
  /// The serialized rotate settings.
  /// </summary>
  public SerializedGoKitSettings rotateSettings;

  /// <summary>
  /// Offset away from middle.
  /// </summary>
  [SerializeField]
  protected int _offset;

  [Space (10)]
  [Header ("Activation Settings")]

  /// <summary>
  /// Automatically trigger the movement.
  /// </summary>
  public bool autoActivatePosition;

  /// <summary>
  /// Automatically trigger the rotation.
  /// </summary>
  public bool autoActivateRotation;

  /// <summary>
  /// Activate on bullet hit.
  /// </summary>
  public bool bulletActivate;

  [Space (10)]
  [Header ("Mesh Settings")]

  /// <summary>
  /// Meshes that make up edges of rotators and trailers.
  /// </summary>
  public Mesh[] fillMeshes;

  /// <summary>
  /// Mesh for the left side of the platform.
  /// </summary>
  public Mesh leftMesh;

  /// <summary>
  /// Mesh for the right side of the platform.
  /// </summary>
  public Mesh rightMesh;

  /// <summary>
  /// Mesh for the left rotator of the platform.
  /// </summary>
  public Mesh leftRotatorMesh;

  /// <summary>
  /// Mesh for the right rotator of the platform.
  /// </summary>
  public Mesh rightRotatorMesh;

  /// <summary>
  /// Mesh for the middle rotator of the platform.
  /// </summary>
  public Mesh middleRotatorMesh;

  /// <summary>
  /// Mesh for the left track.
  /// </summary>
  public Mesh leftTrackMesh;

  /// <summary>
  /// The right track.
  /// </summary>
  public Mesh rightTrackMesh;

  /// <summary>
  /// Mesh for the middle track.
  /// </summary>
  public Mesh middleTrackMesh;

  /// <summary>
  /// The material for the platform.
  /// </summary>
  public Material material;

  [Space (10)]
  [Header ("Sound Settings")]

  /// <summary>
  /// The sound collection for sound effects.
  /// </summary>
  public SoundCollection sounds;

  // The rigidbody for moving the platform
  protected Rigidbody _rigidbody;

  // Starting position
  protected Vector3 _startPosition;

  // Starting rotation
  protected Vector3 _startRotation;

  // GoKit reference for controlling the move tween.
  protected PhysicsTweenReference _moveReference;

  // GoKit reference for controlling the rotate tween.
  protected PhysicsTweenReference _rotateReference;

  // Track whether move has activated.
  protected bool _moveActivated;

  // Track whether rotate has activated.
  protected bool _rotateActivated;

  // Activation for rewind.
  protected int _activationCount;

  // Max number of times to trigger.
  public int maxActivationCount = 1;

  // Keep track of move time for back-and-forth movements.
  protected float _moveTime;

  // Keep track of rotate time for back-and-forth movements.
  protected float _rotateTime;

  // Manual move loop direction
  protected int _moveDirection;

  // Manual rotate loop direction
  protected int _rotateDirection;

  /// <summary>
  /// Track the activation count.
  /// </summary>
  protected int _lastTurnActivationCount;

  // Track position for rewinding.
  protected Vector3 _lastTurnPosition;

  // Track rotation for rewinding.
  protected Quaternion _lastTurnRotation;

  // Track move time.
  protected float _lastTurnMoveTime;

  // Track rotate time.
  protected float _lastTurnRotateTime;

  // Track move direction
  protected int _lastTurnMoveDirection;

  // Track rotate direction
  protected int _lastTurnRotateDirection;

  // Track whether move was activated.
  protected bool _lastTurnMoveActivated;

  // Track whether rotate was activated.
  protected bool _lastTurnRotateActivated;

  // Duration to pause the move for after a rewind.
  protected float _movePauseDuration;

  // Duration to pause the rotate for after rewind.
  protected float _rotatePauseDuration;

  /// <summary>
  /// Gets a value indicating whether this platform has been destroyed.
  /// </summary>
  /// <value><c>true</c> if destroyed; otherwise, <c>false</c>.</value>
  public override bool destroyed { get { return gameObject == null; } }

  [Space (10)]
  [Header ("Size Settings")]

  /// <summary>
  /// Width of the platform.
  /// </summary>
  [SerializeField]
  protected int _width = 2;

  /// <summary>
  /// Gets or sets the width.
  /// </summary>
  /// <value>The width.</value>
  public int width
  {
    get { return _width; }

    set
    {
      // Values below 2 are ignored rather than clamped, so the width never drops under two end
      // tiles.
      if (value < 2) return;
      if (_width == value) return;

      _width = value;
      // The valid offset range depends on the width, so a stored offset is pulled back inside the
      // new range.
      _offset = Mathf.Clamp (_offset, minOffset, maxOffset);
    }
  }

  /// <summary>
  /// Gets or sets the offset.
  /// </summary>
  /// <value>The offset.</value>
  public int offset
  {
    get { return _offset; }

    set
    {
      // The raw value is compared before clamping, so an out-of-range value is still clamped even
      // when it equals the current offset.
      if (_offset == value) return;
      _offset = Mathf.Clamp (value, minOffset, maxOffset);
    }
  }

  /// <summary>
  /// Gets the minimum value the offset can be.
  /// </summary>
  /// <value>The minimum offset.</value>
  public int minOffset
  {
    get
    {
      var half = _width / 2;
      // The offset always has exactly width possible values. For width 4: half 2, even, so the
      // range is -1..2. For width 5: -2..2.
      return -half + ((half * 2 == _width) ? 1 : 0);
    }
  }

  /// <summary>
  /// Gets the maximum value the offset can be.
  /// </summary>
  /// <value>The maximum offset.</value>
  public int maxOffset { get { return _width / 2; } }

  /// <summary>
  /// Gets the position for moving.
  /// </summary>
  /// <value>The position.</value>
  public Vector3 movePosition
  {
    get
    {
      switch (moveType)
      {
        case PlatformMoveType.NONE: return Vector3.zero;
        case PlatformMoveType.HORIZONTAL: return new Vector3 (moveAmount, 0, 0);
        // Every type other than NONE and HORIZONTAL moves vertically.
        default: return new Vector3 (0, moveAmount, 0);
      }
    }
  }

  #region Overrides

  /// <summary>
  /// Serializes the data.
  /// </summary>
  /// <param name="writer">Writer.</param>
  public override void SerializeData (BinaryWriter writer)
  {
    // Fields must be written in the same order and with the same types that DeserializeData reads
    // them. moveType is a single byte.
    base.SerializeData (writer);

    writer.Write ((byte)moveType);
    writer.Write (moveAmount);
    moveSettings.Serialize (writer);

    writer.Write (rotateAmount);
    rotateSettings.Serialize (writer);

    writer.Write (_width);
    writer.Write (_offset);

    writer.Write (autoActivatePosition);
    writer.Write (autoActivateRotation);
    writer.Write (bulletActivate);

    writer.Write (maxActivationCount);
  }

  /// <summary>
  /// Deserializes the data.
  /// </summary>
  /// <param name="reader">Reader.</param>
  /// <param name="version">Version.</param>
  public override void DeserializeData (BinaryReader reader, byte version)
  {
    base.DeserializeData (reader, version);

    // Reads mirror SerializeData exactly. Width and offset are taken as stored, without the setter
    // clamps.
    moveType = (PlatformMoveType)reader.ReadByte ();
    moveAmount = reader.ReadInt32 ();
    moveSettings = new SerializedGoKitSettings (reader);

    rotateAmount = reader.ReadInt32 ();
    rotateSettings = new SerializedGoKitSettings (reader);

    _width = reader.ReadInt32 ();
    _offset = reader.ReadInt32 ();

    autoActivatePosition = reader.ReadBoolean ();
    autoActivateRotation = reader.ReadBoolean ();
    bulletActivate = reader.ReadBoolean ();

    maxActivationCount = reader.ReadInt32 ();
  }

  /// <summary>
  /// Called when the game starts.
  /// </summary>
  public override void OnPlay ()
  {
    base.OnPlay ();

    gameObject.AddComponent<MeshFilter> ().sharedMesh = GenerateMesh ();
    gameObject.AddComponent<MeshRenderer> ().sharedMaterial = material;

    // Generate the boxcollider.
    var collider = gameObject.AddComponent<BoxCollider> ();
    // Tiles sit on integer x positions, so an even width is centred half a unit to the right.
    // Width 4 with offset 0 has tiles at -1..2, giving a centre of 0.5. Width 5 has tiles at
    // -2..2, giving a centre of 0.
    collider.center = new Vector3 (-_offset + ((_width % 2 == 0) ? 0.5f : 0f), 0f, 0f);
    collider.size = new Vector3 (_width, 1f, 5f);

    // Keep track of start position and rotation.
    _rigidbody = gameObject.AddComponent<Rigidbody> ();
    // Kinematic, so only the tweens and MovePosition/MoveRotation drive the body and physics
    // forces never do.
    _rigidbody.isKinematic = true;

    // Captured before any auto activation, because the looping routines always lerp from these
    // start values.
    _startPosition = _rigidbody.position;
    _startRotation = _rigidbody.rotation.eulerAngles;

    // Built from the untouched start transform, so the rails stay where the platform began.
    GenerateTrack ();

    if (autoActivatePosition)
      DoMove ();

    if (autoActivateRotation)
      DoRotate ();
  }

  /// <summary>
  /// Stores the state when the players turn is confirmed. Use this to know
  /// where it was at the beginning of the turn so whenever beginning a turn
  /// the platform can be rewinded to this position.
  /// </summary>
  public override void StartTurn ()
  {
    _lastTurnActivationCount = _activationCount;
    _lastTurnPosition = _rigidbody.position;
    _lastTurnRotation = _rigidbody.rotation;
    _lastTurnMoveTime = _moveTime;
    _lastTurnRotateTime = _rotateTime;
    _lastTurnMoveDirection = _moveDirection;
    _lastTurnRotateDirection = _rotateDirection;
    _lastTurnMoveActivated = _moveActivated;
    _lastTurnRotateActivated = _rotateActivated;
  }

  /// <summary>
  /// Rewinds the platform to the last confirmed turn.
  /// </summary>
  public override void Rewind ()
  {
    _moveTime = _lastTurnMoveTime;
    _rotateTime = _lastTurnRotateTime;
    _moveDirection = _lastTurnMoveDirection;
    _rotateDirection = _lastTurnRotateDirection;
    // The looping routines wait this many seconds before resuming from the restored time.
    _movePauseDuration = 1.75f;
    _rotatePauseDuration = 1.75f;

    // Position and rotation are restored even when no activation happened since the turn started.
    _rigidbody.position = _lastTurnPosition;
    _rigidbody.rotation = _lastTurnRotation;

    // If no hit activated the platform this turn, tweens and routines keep running from the
    // restored state.
    if (_lastTurnActivationCount == _activationCount)
      return;

    _activationCount = _lastTurnActivationCount;

    // Stops one-shot tweens started since the turn began. A routine ends on its own once its
    // activated flag is false.
    _moveReference.stop (false);
    _rotateReference.stop (false);
    // An endless loop going at the start of the turn keeps going, one started since then stops.
    _moveActivated = _lastTurnMoveActivated && moveSettings.loopCount < 0 && moveSettings.loopType != LoopType.None;
    _rotateActivated = _lastTurnRotateActivated && rotateSettings.loopCount < 0 && rotateSettings.loopType != LoopType.None;
  }

  #endregion

  #region Public

  /// <summary>
  /// Called from bullet when the platform is hit.
  /// </summary>
  /// <param name="info">Info.</param>
  public void Hit (BulletHitInfo info)
  {
    // A maxActivationCount of zero or less means unlimited hits.
    if (!bulletActivate || ((maxActivationCount > 0 && _activationCount >= maxActivationCount)))
      return;

    _activationCount++;

    DoMove (true);
    DoRotate (true);
  }


  #endregion

  #region Protected

  /// <summary>
  /// Moves the platform.
  /// </summary>
  protected void DoMove (bool playSound = false)
  {
    // Ignored while a move is in progress, so repeated hits during a move do not stack.
    if (_moveActivated || moveType == PlatformMoveType.NONE || moveAmount == 0)
      return;

    if (playSound)
      sounds.PlaySound ("platform_start");

    _moveActivated = true;

    // A negative loop count with a loop type means endless back-and-forth, handled by MoveRoutine
    // instead of a tween.
    if (moveSettings.loopCount < 0 && moveSettings.loopType != LoopType.None)
      StartCoroutine (MoveRoutine ());

    else
      _moveReference = moveSettings.PhysicsPositionTo (_rigidbody, _rigidbody.position + movePosition, OnFinishMove);
  }

  /// <summary>
  /// Turns the platform.
  /// </summary>
  protected void DoRotate (bool playSound = false)
  {
    // Ignored while a rotation is in progress.
    if (_rotateActivated || rotateAmount == 0)
      return;

    if (playSound)
      sounds.PlaySound ("platform_rotate");

    _rotateActivated = true;

    // An endless loop goes to RotateRoutine. Anything else is a single tween.
    if (rotateSettings.loopCount < 0 && rotateSettings.loopType != LoopType.None)
      StartCoroutine (RotateRoutine ());

    else
      _rotateReference = rotateSettings.PhysicsRotationTo (_rigidbody, new Vector3 (0, 0, rotateAmount), OnFinishRotate);
  }

  /// <summary>
  /// Called when move finishes.
  /// </summary>
  protected void OnFinishMove ()
  {
    sounds.PlaySound ("platform_stop");
    // Clearing the flag lets a later hit start another move.
    _moveActivated = false;
  }

  /// <summary>
  /// Called when rotation finishes.
  /// </summary>
  protected void OnFinishRotate ()
  {
    sounds.PlaySound ("platform_rotate_stop");
    // Clearing the flag lets a later hit start another rotation.
    _rotateActivated = false;
  }

  /// <summary>
  /// Generates the mesh.
  /// </summary>
  /// <returns>The mesh.</returns>
  protected Mesh GenerateMesh ()
  {
    // Define stuff
    var rotatorIndex = (rotateAmount == 0) ? -1 : ((_width - 1) / 2) + _offset;
    // Number of fill tiles between the two end tiles. This needs width of at least 2, and a
    // non-empty fillMeshes when width is above 2.
    var middle = _width - 2;
    // Leftmost tile centre. For width 4 with offset 0 it is -1, and rotatorIndex is then 1, the
    // tile at local x 0. A rotatorIndex of -1 matches no tile.
    var transform = new Vector3 (-((_width - 1) / 2) - _offset, 0f, 0f);
    var instances = new CombineInstance[_width];

    // Left
    instances [0] = new CombineInstance
    {
      mesh = (rotatorIndex == 0) ? leftRotatorMesh : leftMesh,
      transform = Matrix4x4.TRS (transform, Quaternion.identity, Vector3.one),
      subMeshIndex = 0
    };

    // Middle
    for (var i = 0; i < middle; ++i)
    {
      transform.x++;
      var index = i + 1;

      instances [index] = new CombineInstance
      {
        mesh = (index == rotatorIndex) ? middleRotatorMesh : fillMeshes[UnityEngine.Random.Range (0, fillMeshes.Length)],
        transform = Matrix4x4.TRS (transform, Quaternion.identity, Vector3.one),
        subMeshIndex = 0
      };
    }

    // Right
    transform.x++;
    instances [instances.Length - 1] = new CombineInstance
    {
      mesh = (rotatorIndex == _width - 1) ? rightRotatorMesh : rightMesh,
      transform = Matrix4x4.TRS (transform, Quaternion.identity, Vector3.one),
      subMeshIndex = 0
    };

    var mesh = new Mesh ();
    mesh.CombineMeshes (instances);

    return mesh;
  }

  /// <summary>
  /// Generates the track.
  /// </summary>
  protected void GenerateTrack ()
  {
    // A platform that never moves gets no rails.
    if (moveType == PlatformMoveType.NONE || moveAmount == 0)
      return;

    var transform = this.transform;

    // Generate a parent to make it easier to instantiate it.
    var parent = new GameObject ("platform_rails").transform;
    parent.position = transform.position;
    // The rail parent's local x runs along the move axis, so track meshes are always built along
    // x.
    parent.right = (moveType == PlatformMoveType.HORIZONTAL) ? Vector3.right : Vector3.up;
    parent.gameObject.AddComponent<MeshRenderer> ().sharedMaterial = material;

    // A rotating platform gets a single rail starting at its pivot and spanning only the move
    // distance.
    if (rotateAmount != 0)
    {
      parent.gameObject.AddComponent<MeshFilter> ().sharedMesh = GenerateTrackMesh (parent.InverseTransformPoint (transform.position), Mathf.Abs (moveAmount), Mathf.Sign (moveAmount));
      return;
    }

    // Generate the start and end points.
    var min = transform.TransformPoint (new Vector3 (-((_width - 1) / 2) - offset, 0f, 0f));
    var max = transform.TransformPoint (new Vector3 (_width / 2 - offset, 0f, 0f));

    var minPos = parent.InverseTransformPoint (min);
    var maxPos = parent.InverseTransformPoint (max);

    // Rails are pushed to a fixed depth behind the platform.
    minPos.z = maxPos.z = 8.75f;

    // The ends lie on one rail line, so the platform slides along its own length. One rail starts
    // at the trailing end and spans the move plus the width. Width 3 moving 4 gives a length of 6.
    if (Mathf.Abs (minPos.y - maxPos.y) < 1f)
    {
      var start = (Mathf.Sign (minPos.x - maxPos.x) == Mathf.Sign (moveAmount)) ? maxPos : minPos;
      parent.gameObject.AddComponent<MeshFilter> ().sharedMesh = GenerateTrackMesh (start, Mathf.Abs (moveAmount) + _width - 1, Mathf.Sign (moveAmount));
      return;
    }

    // The platform lies across the move axis, so each end gets its own parallel rail.
    var instance1 = new CombineInstance { mesh = GenerateTrackMesh (minPos, Mathf.Abs (moveAmount), Mathf.Sign (moveAmount)), transform = Matrix4x4.identity, subMeshIndex = 0 };
    var instance2 = new CombineInstance { mesh = GenerateTrackMesh (maxPos, Mathf.Abs (moveAmount), Mathf.Sign (moveAmount)), transform = Matrix4x4.identity, subMeshIndex = 0 };

    var mesh = new Mesh ();
    mesh.CombineMeshes (new CombineInstance[] { instance1, instance2 });

    parent.gameObject.AddComponent<MeshFilter> ().sharedMesh = mesh;
  }

  /// <summary>
  /// Generates the track mesh.
  /// </summary>
  protected Mesh GenerateTrackMesh (Vector3 start, int distance, float dir)
  {
    // A rail of distance units has distance-1 middle pieces plus two caps. Distance 4 puts caps at
    // 0 and 4 and middles at 1, 2 and 3, making 5 pieces.
    distance -= 1;
    var instances = new CombineInstance[distance + 2];

    instances [0] = new CombineInstance
    {
      mesh = (dir > 0f) ? leftTrackMesh : rightTrackMesh,
      transform = Matrix4x4.TRS (start, Quaternion.identity, Vector3.one),
      subMeshIndex = 0
    };

    for (var i = 0; i < distance; ++i)
    {
      start.x += dir;

      instances [i + 1] = new CombineInstance
      {
        mesh = middleTrackMesh,
        transform = Matrix4x4.TRS (start, Quaternion.identity, Vector3.one),
        subMeshIndex = 0
      };
    }

    start.x += dir;

    instances [instances.Length - 1] = new CombineInstance
    {
      mesh = (dir > 0f) ? rightTrackMesh : leftTrackMesh,
      transform = Matrix4x4.TRS (start, Quaternion.identity, Vector3.one),
      subMeshIndex = 0
    };

    var mesh = new Mesh ();
    mesh.CombineMeshes (instances);

    return mesh;
  }

  /// <summary>
  /// Routine that controls a moving platform if using -1 back-and-forth movements.
  /// </summary>
  protected IEnumerator MoveRoutine ()
  {
    // Each activation restarts the cycle from the start values. A rewind later overwrites time and
    // direction, and the loop picks them up.
    _moveTime = 0f;
    _moveDirection = 1;

    // Cache vars.
    var easing = moveSettings.easing.function;
    var loopType = moveSettings.loopType;
    var duration = moveSettings.duration;

    while (_moveActivated)
    {
      // Runs in step with physics, as MovePosition on a kinematic body expects.
      yield return new WaitForFixedUpdate ();

      // Pause for a bit after a rewind back
      if (_movePauseDuration > 0f)
      {
        _movePauseDuration -= Time.deltaTime;
        continue;
      }

      _moveTime += Time.deltaTime * _moveDirection;

      if (loopType == LoopType.Loop)
      {
        // Loop wraps back to the start, while ping-pong reflects off both ends. With duration 2, a
        // time of 2.1 becomes 1.9 and the direction flips.
        while (_moveTime > duration)
          _moveTime -= duration;
      }

      else
      {
        if (_moveTime > duration)
        {
          _moveTime = duration - (_moveTime - duration);
          _moveDirection = -_moveDirection;
        }

        if (_moveTime < 0f)
        {
          _moveTime = -_moveTime;
          _moveDirection = -_moveDirection;
        }
      }

      // Positions are absolute from _startPosition, so the loop never drifts.
      var t = easing (_moveTime, duration);

      // Move the platform to where it needs to be.
      _rigidbody.MovePosition (VectorUtils.Lerp (_startPosition, _startPosition + movePosition, t));
    }
  }

  /// <summary>
  /// Routine that controls a rotating platform if using -1 back-and-forth movements.
  /// </summary>
  protected IEnumerator RotateRoutine ()
  {
    _rotateTime = 0f;
    _rotateDirection = 1;

    // Cache vars.
    var easing = rotateSettings.easing.function;
    var loopType = rotateSettings.loopType;
    var duration = rotateSettings.duration;

    while (_rotateActivated)
    {
      yield return new WaitForFixedUpdate ();

      // Pause for a bit after rewind back.
      if (_rotatePauseDuration > 0f)
      {
        _rotatePauseDuration -= Time.deltaTime;
        continue;
      }

      // Same timing scheme as MoveRoutine, applied to the z angle.
      _rotateTime += Time.deltaTime * _rotateDirection;

      if (loopType == LoopType.Loop)
      {
        while (_rotateTime > duration)
          _rotateTime -= duration;
      }

      else
      {
        if (_rotateTime > duration)
        {
          _rotateTime = duration - (_rotateTime - duration);
          _rotateDirection = -_rotateDirection;
        }

        if (_rotateTime < 0f)
        {
          _rotateTime = -_rotateTime;
          _rotateDirection = -_rotateDirection;
        }
      }

      var t = easing (_rotateTime, duration);

      // Move the rotation to where it needs to be.
      _rigidbody.MoveRotation (Quaternion.Euler (VectorUtils.Lerp (_startRotation, _startRotation + new Vector3 (0, 0, rotateAmount), t)));
    }
  }

  #endregion
}
