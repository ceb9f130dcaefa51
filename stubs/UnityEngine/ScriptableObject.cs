// Stand-in for UnityEngine.ScriptableObject: data assets made in code or loaded by Resources.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return Awake((ScriptableObject)Activator.CreateInstance(type, true)); }
		/// <summary>
		/// An unknown name reaches Activator as null and throws here; Unity logs an error and
		/// returns null.
		/// </summary>
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(Resources.FindType(className)); }

		internal static ScriptableObject Awake(ScriptableObject o)
		{
			PlayerLoop.Call(o, "Awake", null);
			PlayerLoop.Call(o, "OnEnable", null);
			return o;
		}
	}
}
