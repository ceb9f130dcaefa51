/*
 * Places and scales a collider block from BlockColliderData and draws it as a unit cube gizmo in
 * the editor.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BlockCollider : MonoBehaviour
{
  public void SetData(BlockColliderData data)
  {
    transform.position = data.position;
    transform.localScale = data.scale;
  }

  private void OnDrawGizmos()
  {
    Gizmos.matrix = transform.localToWorldMatrix;
    Gizmos.DrawCube(Vector3.zero, Vector3.one);
  }
}
