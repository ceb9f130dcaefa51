using UnityEngine;

// Keeps the shakes and springs of the camera from carrying it too far from where it was framed.
public class CameraClamp : MonoBehaviour
{
  public float maxDistance = 2f;

  protected Transform _transform;
  protected Vector3 _framedPosition;  // Local position when the level framed the camera

  private void Start()
  {
    _transform = transform;
    _framedPosition = _transform.localPosition;
  }

  private void LateUpdate()
  {
    _transform.localPosition = _framedPosition + Vector3.ClampMagnitude(_transform.localPosition - _framedPosition, maxDistance);
  }
}
