// Stand-in for UnityEngine.ScriptableObject (skeleton; the core owner fills it).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
