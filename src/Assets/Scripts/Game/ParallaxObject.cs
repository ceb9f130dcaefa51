using UnityEngine;

/// <summary>
/// Moves an object in the background around with the camera.
/// </summary>
public class ParallaxObject : MonoBehaviour
{
  // Reference to self transform.
  protected Transform _transform;

  // Reference to cameras transform.
  protected Transform _cameraTransform;

  // Progress of how much to change the position by of the camera.
  protected float _parallaxPercent;

  // Last camera position.
  protected Vector3 _lastCameraPosition;

  /// <summary>
  /// Initialize the specified cam and percent.
  /// </summary>
  /// <param name="cam">Cam.</param>
  /// <param name="percent">Percent.</param>
  public void Initialize (Transform cam, float percent)
  {
    _transform = transform;
    _cameraTransform = cam;
    _parallaxPercent = percent;
    // Seeded here so the first LateUpdate does not jump by the camera's whole offset.
    _lastCameraPosition = _cameraTransform.position;
  }

  #region Unity Callbacks

  /// <summary>
  /// Runs after all Update calls, so camera movement made in Update this frame is included.
  /// </summary>
  void LateUpdate ()
  {
    // Move the object the same amount as the camera.
    var diff = _cameraTransform.position.x - _lastCameraPosition.x;
    // Only x follows the camera. A percent of 1 moves with it, 0 stays put, and 0.5 moves half as
    // far.
    _transform.position += new Vector3 (diff * _parallaxPercent, 0, 0);

    _lastCameraPosition = _cameraTransform.position;
  }

  #endregion
}
