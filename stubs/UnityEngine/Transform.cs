// Stand-in for UnityEngine.Transform and RectTransform (skeleton; the core owner fills it).
namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 position, localPosition, localScale;
		public Quaternion rotation, localRotation;
	}

	public class RectTransform : Transform
	{
	}
}
