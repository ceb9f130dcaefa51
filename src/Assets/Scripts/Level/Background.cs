using UnityEngine;

// The theme's backdrop: a quad filling the camera's view far behind the level, drawn with the theme's material.
public class Background : MonoBehaviour
{
  public const float depth = 100f;  // Distance from the camera

  public void Create(Camera cam, Material material)
  {
    Transform t = transform;
    t.parent = cam.transform;
    t.localPosition = new Vector3(0f, 0f, depth);
    t.localRotation = Quaternion.identity;

    float height = cam.orthographic ? cam.orthographicSize * 2f : 2f * depth * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
    float width = height * cam.aspect;
    Mesh mesh = new Mesh();
    mesh.vertices = new Vector3[] {
      new Vector3(-width * 0.5f, height * 0.5f, 0f),
      new Vector3(width * 0.5f, height * 0.5f, 0f),
      new Vector3(-width * 0.5f, -height * 0.5f, 0f),
      new Vector3(width * 0.5f, -height * 0.5f, 0f)
    };
    mesh.uv = new Vector2[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) };
    mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
    gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
    gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;
  }
}
