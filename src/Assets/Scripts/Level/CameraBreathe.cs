using UnityEngine;

// Slowly bobs and sways the camera, scaled by a multiplier the level turns down while the camera moves.
public class CameraBreathe : MonoBehaviour
{
  public float breatheDistance;  // Up and down
  public float swayDistance;     // Side to side
  public float cycleDuration;    // Seconds per breath

  public static float multiplier = 1f;

  protected Transform _transform;
  protected Vector3 _offset;

  private void Awake()
  {
    _transform = transform;
  }

  private void LateUpdate()
  {
    float t = Time.time / cycleDuration * Mathf.PI * 2f;
    Vector3 offset = new Vector3(Mathf.Sin(t * 0.5f) * swayDistance, Mathf.Sin(t) * breatheDistance, 0f) * multiplier;
    _transform.localPosition += offset - _offset;
    _offset = offset;
  }
}
