using UnityEngine;

// Keeps the shakes and springs of the camera from carrying it too far from its parent.
public class CameraClamp : MonoBehaviour
{
  public float maxDistance = 2f;

  protected Transform _transform;

  private void Awake()
  {
    _transform = transform;
  }

  private void LateUpdate()
  {
    _transform.localPosition = Vector3.ClampMagnitude(_transform.localPosition, maxDistance);
  }
}
