// Stand-in for UnityEngine.Camera: projection math from the transform, orthographic and perspective.
using System.Linq;
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float _aspect = float.NaN;
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
		public int pixelWidth => Mathf.RoundToInt(rect.width * Screen.width);
		public int pixelHeight => Mathf.RoundToInt(rect.height * Screen.height);
		public float aspect { get => float.IsNaN(_aspect) ? (float)pixelWidth / pixelHeight : _aspect; set => _aspect = value; }
		public void ResetAspect() { _aspect = float.NaN; }
		// Half the view's height at distance z.
		float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		// From the near plane, along the view (orthographic) or away from the eye (perspective).
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
	}
}
