/*
 * Turns the first touch input into aiming and firing for the player character, and hands path
 * walking to its CharacterMover. Each frame Update checks a chain of gates (allowAiming, an active
 * shot, the post-shot wait, manager state, input state). It then keeps a ten-entry history of
 * touch directions and aims along the oldest one. It places the reticle, asks characterAnimation
 * for the muzzle distance, and draws the predicted bullet path. Releasing after holding at least
 * half a second starts the FireBullet coroutine. Update dereferences _manager and _drawer, which
 * only SetManager assigns, so SetManager must run before the first touch is handled.
 */
using UnityEngine;

public class Character : MonoBehaviour {
  public const string charactersDirectory = "Characters/";
  /// <summary>
  /// When false, Update stops before any aiming work, though the laser fader still advances.
  /// </summary>
  [HideInInspector] public bool allowAiming = true;
  /// <summary>
  /// When false, aiming still works but a release only returns the character to idle.
  /// </summary>
  [HideInInspector] public bool allowFiring = true;

  /// <summary>
  /// Resolves the name first, so an empty name while playing becomes the default character, and
  /// retries with the name as given if that load finds nothing.
  /// </summary>
  public static Character LoadCharacter(string n) {
    Character c = Resources.Load<Character>(charactersDirectory + GetAppropriateCharacterName(n));
    return c == null ? Resources.Load<Character>(charactersDirectory + n) : c;
  }

  /// <summary>
  /// Index 0 is always null and the loaded characters follow from index 1, so the array is one
  /// longer than the resources found; with none found it holds a single null.
  /// </summary>
  public static Character[] LoadCharacterList() {
    Character[] resourceCharacters = Resources.LoadAll<Character>(charactersDirectory);
    Character[] characters = new Character[resourceCharacters.Length + 1];
    characters[0] = null;
    for (int i = 1; i < characters.Length; ++i) {
      characters[i] = resourceCharacters[i - 1];
    }
    return characters;
  }

  /// <summary>
  /// The default is substituted only while playing; in edit mode an empty or null name is returned
  /// unchanged.
  /// </summary>
  public static string GetAppropriateCharacterName(string originalName) {
    if (Application.isPlaying && string.IsNullOrEmpty(originalName)) {
      originalName = LevelItemSettings.settings.defaultCharacter;
    }
    return originalName;
  }

  /// <summary>
  /// Set in Awake and by Aim(), and cleared when a shot is actually fired.
  /// </summary>
  public bool aiming {
    get;
    protected set;
  }
  public bool firing {
    get;
    protected set;
  }
  public bool touched {
    get;
    protected set;
  }

  public Bullet bulletPrefab;
  public LineRenderer laserPrefab;

  public int reflections;
  public Vector3 firePoint;

  public CharacterAnimation characterAnimation;
  public string displayName;
  public Color drawColor;
  public Sprite sprite;
  public Sprite weaponSprite;
  public Sprite loseSprite;
  public CharacterMover mover;
  public SoundCollection playerSounds;

  protected Transform _reticle;
  protected LevelManager _manager;
  protected Plane _raycastPlane;
  protected LineRenderer[] _lasers;
  protected MaterialFader _laserFader;
  protected Transform _transform;
  /// <summary>
  /// Index 0 holds the newest direction and the last index the oldest; entries shift down by one
  /// each unlocked aiming frame.
  /// </summary>
  protected Vector3[] _previousTouchDirections;
  protected float _holdTime;
  protected bool _waiting;
  protected bool _locked;
  protected BulletPathDrawer _drawer;
  protected bool _soundToggle;
  protected void Awake() {
    _transform = transform;
    _raycastPlane = new Plane(Vector3.back, Vector3.zero);
    // One laser per reflection plus one for the first straight segment.
    _lasers = new LineRenderer[reflections + 1];
    if (_reticle == null) {
      _reticle = (Instantiate(Resources.Load("UI/reticle")) as GameObject).transform;
    }
    Material[] mats = new Material[_lasers.Length + 1];
    // Each laser fades across its own slice of alpha; with reflections = 2 there are three lasers
    // running 1→0.67, 0.67→0.33 and 0.33→0.
    float alpha = 1f / _lasers.Length;
    for (int i = 0; i < _lasers.Length; ++i) {
      _lasers[i] = Instantiate(laserPrefab);
      mats[i] = _lasers[i].material;
      float a = (_lasers.Length - i) * alpha;
      _lasers[i].SetColors(new Color(1f, 1f, 1f, a), new Color(1f, 1f, 1f, a - alpha));
    }
    // The extra last slot lets the reticle fade together with the lasers.
    mats[mats.Length - 1] = _reticle.GetComponent<Renderer>().material;
    _laserFader = new MaterialFader(mats, "_Intensity", 0.5f);

    // All entries start as zero vectors, and the history is not cleared when a new touch begins.
    _previousTouchDirections = new Vector3[10];
    aiming = true;
  }

  protected void Update() {
    // Advanced before the gates so an ongoing fade keeps running while aiming is blocked.
    _laserFader.Update();
    if (!allowAiming) return;
    if (firing) return;
    if (_waiting) return;

    // Relaxes every frame; the Aim call further down raises the look weight again in frames where
    // aiming continues.
    characterAnimation.Relax();

    if (_manager.controlDisabled) return;
    if (_manager.selectedPowerup != null) return;
    if (!InputManager.inputs[0].uncaught) return;

    // A new touch resets the hold timer and unlocks the reticle.
    if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN) {
      _holdTime = 0f;
      touched = true;
      _locked = false;
      _manager.hud.HideButtons();
    }

    // touched stays false after a cancelled touch until the next BEGAN, so the rest of that touch
    // is ignored.
    if (InputManager.inputs[0].inputPhase == InputPhase.NONE || !touched) {
      return;
    }
    // While a second uncaught input is active, the reticle is frozen and no new direction is
    // recorded.
    _locked = InputManager.inputs[1].inputPhase != InputPhase.NONE && InputManager.inputs[1].uncaught;

    Vector3 firePos = transform.TransformPoint(firePoint);
    Vector3 pos;
    Vector3 direction;
    if (!_locked) {
      float distance;
      Ray ray = InputManager.inputs[0].cameraRay;
      _raycastPlane.Raycast(ray, out distance);
      pos = ray.GetPoint(distance);
      direction = (pos - firePos).normalized;
      for (int i = _previousTouchDirections.Length - 1; i > 0; --i) {
        _previousTouchDirections[i] = _previousTouchDirections[i - 1];
      }
      _previousTouchDirections[0] = direction;
      // Touching within 4 units of the fire point (squared distance under 16) cancels this touch
      // instead of aiming.
      if (Vector3.SqrMagnitude(firePos - pos) < 4 * 4) {
        touched = false;
        characterAnimation.Idle();
        _manager.hud.ShowButtons();
        return;
      }
    } else {
      pos = _reticle.position;
    }

    // Aims along the oldest stored direction, so the aim trails the finger by ten aiming frames.
    // The reticle is put at the finger's (or frozen reticle's) distance along that direction.
    direction = _previousTouchDirections[_previousTouchDirections.Length - 1];
    pos = firePos + direction * Vector3.Distance(firePos, pos);

    _reticle.position = pos;

    // Aim returns the distance from the fire point to the muzzle, so the drawn path starts where
    // the projectile appears.
    Vector3 firePointPosition = firePos + direction * characterAnimation.Aim(firePoint, direction, pos);

    // The path is brought to full intensity only once the look weight has passed 0.95.
    if (characterAnimation.looking) _laserFader.SetValue(1f);
    _drawer.Draw(firePointPosition, pos);

    _holdTime += Time.deltaTime;

    if (InputManager.inputs[0].inputPhase == InputPhase.ENDED) {
      _manager.hud.ShowButtons();
      touched = false;
      // Holds shorter than 0.5 s count as a tap, and no shot is fired; _holdTime already includes
      // this frame's delta.
      if (_holdTime < 0.5f || !allowFiring) {
        characterAnimation.Idle();
        return;
      }
      aiming = false;
      // The animation gets the reversed aim direction scaled by 100 and returns how long to wait
      // before the bullet spawns.
      float delay = characterAnimation.Fire(-_previousTouchDirections[_previousTouchDirections.Length - 1] * 100f);
      StartCoroutine(FireBullet(firePointPosition, direction, delay));
    }
  }

  /// <summary>
  /// Any trigger carrying a PlayerActivationNode is activated on contact.
  /// </summary>
  protected void OnTriggerEnter(Collider c) {
    PlayerActivationNode node = c.GetComponent<PlayerActivationNode>();
    if (node) node.Activate();
  }

  public void LevelStart() {
    characterAnimation.StartLevel();
  }

  /// <summary>
  /// The animator is switched off so the mover's legacy Animation drives the pose. On a reverse
  /// move the collider is off, so activation triggers don't fire while rewinding. Both are restored
  /// in the completion callback before the caller's callback runs. Returns the mover's total
  /// duration.
  /// </summary>
  public float Move(SelectedPlayerPathMovePoint[] points, System.Action callback, bool reverse = false) {
    characterAnimation.DisableAnimation();
    if (reverse) GetComponent<Collider>().enabled = false;
    return mover.Move(points, () => {
      characterAnimation.EnableAnimation();
      if (reverse) GetComponent<Collider>().enabled = true;
      if (callback != null) callback();
    }, MoverEvent, reverse);
  }

  public void Celebrate() {
    characterAnimation.Celebrate();
  }

  public void WinLevel() {
    characterAnimation.WinLevel();
  }

  public void Aim() {
    aiming = true;
  }

  public void SetManager(LevelManager m) {
    _manager = m;
    if (_drawer == null) {
      // The drawer is created once; later calls only swap the manager.
      _drawer = bulletPrefab.bulletMoveSettings.GetPathDrawer(_transform, bulletPrefab, _manager.hud.points);
      // Replaces the fader built in Awake, so from here on it fades the path drawer's material and
      // the reticle.
      _laserFader = new MaterialFader(new Material[] {
        _drawer.material,
        _reticle.GetComponent<Renderer>().material
      }, "_Intensity", 0.5f);
    }
  }

  /// <summary>
  /// Called by the mover on animation events. Steps alternate left and right sounds through
  /// _soundToggle. The camera kick is -7.5 for walking, -2.5 for climbing and -15 for any other
  /// point type.
  /// </summary>
  protected void MoverEvent() {
    string soundName = null;
    if (mover.currentPointType == PlayerPointType.WALK) {
      if (_soundToggle) {
        soundName = "player_footstep_left";
      } else {
        soundName = "player_footstep_right";
      }
      CameraSpring.AddForce(new Vector3(0f, -7.5f, 0f));
    } else if (mover.currentPointType == PlayerPointType.CLIMB) {
      if (_soundToggle) {
        soundName = "player_ladder_left";
      } else {
        soundName = "player_ladder_right";
      }
      CameraSpring.AddForce(new Vector3(0f, -2.5f, 0f));
    } else {
      soundName = "player_land";
      CameraSpring.AddForce(new Vector3(0f, -15f, 0f));
    }

    if (string.IsNullOrEmpty(soundName)) return;
    _soundToggle = !_soundToggle;
    playerSounds.PlaySound(soundName);
  }

  protected System.Collections.IEnumerator FireBullet(Vector3 firePos, Vector3 dir, float delay) {
    // firing blocks Update until the bullet spawns, and _waiting keeps aiming blocked for one
    // further second afterwards.
    firing = true;
    _waiting = true;
    if (delay > 0f) yield return new WaitForSeconds(delay);
    firing = false;
    Bullet b = Instantiate(bulletPrefab);
    _manager.FireBullet(b);
    // The bullet gets the grid's bounds and the same path drawer used for the aiming preview.
    b.Fire(firePos, dir, GridUtils.GetGridBounds(_manager.grid.width, _manager.grid.height), _drawer);
    yield return new WaitForSeconds(1f);
    _waiting = false;
  }
}
