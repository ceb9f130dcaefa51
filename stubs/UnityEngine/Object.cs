// Stand-in for UnityEngine.Object (skeleton; the core owner fills it).
namespace UnityEngine
{
	public class Object
	{
		public string name;
	}
}
