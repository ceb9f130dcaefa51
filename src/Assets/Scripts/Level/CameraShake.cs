/*
 * Lets any code shake the camera through the static Shake, which writes a range and an end time
 * onto the one registered instance. Each LateUpdate then offsets the camera by a fresh random
 * amount until that time passes.
 */
using UnityEngine;

// Shakes the camera at random within a range for a while, in scaled or real time.
public class CameraShake : MonoBehaviour
{
  /// <summary>
  /// This is the last instance to wake, and Shake does nothing while there is none.
  /// </summary>
  protected static CameraShake _instance;
  protected Transform _transform;
  protected Vector3 _offset;
  protected Vector2 _range;
  protected float _endTime;
  protected bool _unscaledTime;

  private void Awake()
  {
    _instance = this;
    _transform = transform;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }

  public static void Shake(Vector2 range, float duration = 0.25f, bool unscaledTime = false)
  {
    if (_instance == null) return;
    _instance._range = range;
    _instance._unscaledTime = unscaledTime;
    // A new call replaces any running shake instead of adding to it.
    _instance._endTime = (unscaledTime ? Time.unscaledTime : Time.time) + duration;
  }

  private void LateUpdate()
  {
    Vector3 offset = Vector3.zero;
    if ((_unscaledTime ? Time.unscaledTime : Time.time) < _endTime)
      offset = new Vector3(Random.Range(-_range.x, _range.x), Random.Range(-_range.y, _range.y), 0f);
    // Only the change from last frame's offset is applied, so other movers of the local position
    // keep their effect and the offset is removed once the shake ends.
    _transform.localPosition += offset - _offset;
    _offset = offset;
  }
}
