// Stand-in for UnityEngine.GameObject (skeleton; the core owner fills it).
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public GameObject() { }
		public GameObject(string name) { this.name = name; }
	}
}
