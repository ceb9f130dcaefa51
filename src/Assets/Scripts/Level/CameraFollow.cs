/*
 * Keeps the camera at a fixed x offset from a target captured in SetTarget, leaving y and z
 * unchanged; SetTarget must be called before LateUpdate runs.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
  protected Transform _transform;  // Cached transform
  protected Transform _target;     // The player
  protected float _xOffset;        // The camera's x position

  private void Awake()
  {
    _transform = transform;
  }

  private void LateUpdate()
  {
    Vector3 cameraPos = _transform.position;
    cameraPos.x = _target.position.x + _xOffset;
    _transform.position = cameraPos;
  }

  public void SetTarget(Transform t)
  {
    _target = t;
    _xOffset = _transform.position.x - _target.position.x;
  }
}
