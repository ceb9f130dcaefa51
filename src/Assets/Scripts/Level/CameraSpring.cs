using UnityEngine;

// Springs the camera away from its place when something pushes it, and back again.
public class CameraSpring : MonoBehaviour
{
  public float stiffness = 150f;  // Pull back towards the rest position
  public float damping = 10f;     // Loss of speed per second

  protected static CameraSpring _instance;
  protected Transform _transform;
  protected Vector3 _offset;
  protected Vector3 _velocity;

  private void Awake()
  {
    _instance = this;
    _transform = transform;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }

  // Pushes the camera with the given velocity.
  public static void AddForce(Vector3 force)
  {
    if (_instance == null) return;
    _instance._velocity += force * 0.01f;
  }

  private void LateUpdate()
  {
    float dt = Time.deltaTime;
    _velocity += (-_offset * stiffness - _velocity * damping) * dt;
    Vector3 offset = _offset + _velocity * dt;
    _transform.localPosition += offset - _offset;
    _offset = offset;
  }
}
