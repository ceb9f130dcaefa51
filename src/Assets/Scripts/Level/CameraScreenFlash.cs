using UnityEngine;

// Flashes the screen white when something explodes, fading back over a short time.
public class CameraScreenFlash : MonoBehaviour
{
  public float flashDuration = 0.2f;

  public float intensity { get; protected set; }

  private void OnEnable()
  {
    Explosion.onExplosion += OnExplosion;
  }

  private void OnDisable()
  {
    Explosion.onExplosion -= OnExplosion;
  }

  protected void OnExplosion(Vector3 position)
  {
    intensity = 1f;
  }

  private void Update()
  {
    intensity = Mathf.Max(0f, intensity - Time.deltaTime / flashDuration);
  }
}
