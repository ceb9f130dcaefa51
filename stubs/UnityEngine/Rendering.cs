// Stand-in for Unity's rendering types: renderers, meshes, materials, shaders, textures, sprites and
// particles hold their state (nothing is drawn); mesh bounds and CombineMeshes are computed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool _instanced;

		/// <summary>As Unity: the first read gives the renderer its own copy of its shared material.</summary>
		public Material material
		{
			get
			{
				if (!_instanced && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				_instanced = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; _instanced = true; }
		}

		/// <summary>
		/// Here this is true whenever the renderer is enabled and its object is active in the
		/// hierarchy; Unity reports true only while some camera can see the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		/// <summary>World bounds of the mesh of the MeshFilter beside it (a point at the position without one).</summary>
		public Bounds bounds
		{
			get
			{
				var f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = f.sharedMesh.bounds;
				Vector3 c = local.center, e = local.extents;
				var b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool _own;

		/// <summary>As Unity: reading mesh gives this filter its own copy of a shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!_own && sharedMesh != null) sharedMesh = sharedMesh.Copy();
				_own = true;
				return sharedMesh ?? (sharedMesh = new Mesh());
			}
			set { sharedMesh = value; _own = true; }
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>A mesh's arrays (read and written as copies, as in Unity) and its bounds.</summary>
	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];

		public Mesh() { name = ""; }
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])_uv2.Clone(); } set { _uv2 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }

		public void Clear()
		{
			_vertices = new Vector3[0]; _triangles = new int[0]; _uv = new Vector2[0]; _uv2 = new Vector2[0]; _colors = new Color[0];
			bounds = default(Bounds);
		}

		public void RecalculateBounds()
		{
			var b = new Bounds(_vertices.Length > 0 ? _vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in _vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>Appends each instance's mesh into one, its vertices moved by the instance's matrix when useMatrices
		/// (the stand-in's meshes have one sub-mesh, so they always merge).</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new List<Vector3>(); var t = new List<int>(); var uv = new List<Vector2>(); var uv2 = new List<Vector2>(); var col = new List<Color>();
			foreach (CombineInstance c in combine)
			{
				Mesh m = c.mesh;
				if (m == null) continue;
				int offset = v.Count;
				foreach (Vector3 p in m._vertices) v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
				foreach (int i in m._triangles) t.Add(i + offset);
				Append(uv, m._uv, offset); Append(uv2, m._uv2, offset); Append(col, m._colors, offset);
			}
			Clear();
			_vertices = v.ToArray(); _triangles = t.ToArray();
			_uv = Fill(uv, v.Count); _uv2 = Fill(uv2, v.Count); _colors = Fill(col, v.Count);
			RecalculateBounds();
		}

		static void Append<T>(List<T> list, T[] items, int offset)
		{
			if (items.Length == 0) return;
			while (list.Count < offset) list.Add(default(T));
			list.AddRange(items);
		}

		static T[] Fill<T>(List<T> list, int count)
		{
			if (list.Count == 0) return new T[0];
			while (list.Count < count) list.Add(default(T));
			return list.ToArray();
		}

		internal Mesh Copy() { var m = (Mesh)MemberwiseClone(); m.name = name + " Instance"; return m; }
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
		static readonly Dictionary<string, Vector4> _globals = new Dictionary<string, Vector4>();

		/// <summary>A blank shader of that name (the stand-in has no shader files).</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void WarmupAllShaders() { }
		public static void SetGlobalVector(string name, Vector4 vec) { _globals[name] = vec; }
	}

	/// <summary>A material: its shader and its named properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;

		Material() { }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) { shader = source.shader; name = source.name; _props = new Dictionary<string, object>(source._props); }

		T Get<T>(string name, T fallback) { object v; return _props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

		public void SetFloat(string name, float value) { _props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetColor(string name, Color value) { _props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : default(Color)); }
		public void SetTexture(string name, Texture value) { _props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetMatrix(string name, Matrix4x4 value) { _props[name] = value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { _props["_MainTex_Offset"] = value; } }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>A texture; images are not decoded: LoadImage succeeds when it is given bytes.</summary>
	public sealed class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { this.width = width; this.height = height; name = ""; }
		/// <summary>
		/// Any non-empty byte array counts as success here, and width and height keep their
		/// constructor values; Unity decodes PNG or JPG data, resizes the texture to the image and
		/// returns false when decoding fails.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The rect, pivot and pixelsPerUnit are ignored in this stub; Unity builds the sprite's
		/// area and pivot from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, name = "" }; }
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	/// <summary>Particles: play state and settings only.</summary>
	public sealed class ParticleSystem : Component
	{
		public float duration = 5f;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { Set(true, withChildren); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Set(false, withChildren); }

		void Set(bool playing, bool withChildren)
		{
			isPlaying = playing;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = playing;
		}
	}

	public sealed class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>
		/// These draw calls do nothing here; Unity draws the shapes in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
