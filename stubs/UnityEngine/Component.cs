// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (skeleton; the core owner fills it).
namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
