// Stand-in for the UnityEditor namespace, so that `using UnityEditor;` compiles outside the editor.
namespace UnityEditor
{
	internal static class EditorNamespace { }
}
