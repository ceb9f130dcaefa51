using UnityEngine;

// A block of a destructible patch: a bullet breaks it, showing its destroyed mesh and letting bullets through.
[RequireComponent(typeof(Collider))]
public class DestructibleBlock : MonoBehaviour
{
  public bool destroyed { get; protected set; }

  protected Mesh _mesh;
  protected Mesh _destroyedMesh;

  public void Initialize(Mesh mesh, Mesh destroyedMesh)
  {
    _mesh = mesh;
    _destroyedMesh = destroyedMesh;
    SetDestroyed(false);
  }

  public void Hit(BulletHitInfo info)
  {
    SetDestroyed(true);
  }

  public void SetDestroyed(bool d)
  {
    destroyed = d;
    GetComponent<MeshFilter>().sharedMesh = d ? _destroyedMesh : _mesh;
    GetComponent<Collider>().enabled = !d;
  }
}
