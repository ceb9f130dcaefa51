// Stand-in for UnityEngine.LayerMask, with Unity's built-in layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only the built-in layers exist here; Unity also resolves the layers a project defines.
		/// </summary>
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value { get; set; }
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static string LayerToName(int layer) => layer >= 0 && layer < _names.Length ? _names[layer] : "";
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(_names, name);
		public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
