// Stand-in for the Unity engine (not rebuilt here): renderers, meshes, materials, shaders,
// textures, line renderers and text meshes. They keep the state that the game reads back and
// draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_enabled = true;
		private Material m_sharedMaterial;
		// The renderer's own copy, made by the first read of material; null until then.
		private Material m_ownMaterial;

		public bool enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public Material sharedMaterial {
			get { return m_sharedMaterial; }
			set {
				m_sharedMaterial = value;
				m_ownMaterial = null;
			}
		}

		// The first read copies the shared material (a blank one when none is set) and the renderer
		// uses that copy from then on, as Unity does. An assigned material is copied on the next read.
		public Material material {
			get {
				if (m_ownMaterial == null) {
					Material copy = (m_sharedMaterial != null) ? new Material(m_sharedMaterial) : new Material((Shader)null);
					copy.name = ((m_sharedMaterial != null) ? m_sharedMaterial.name : "Default-Material") + " (Instance)";
					m_sharedMaterial = copy;
					m_ownMaterial = copy;
				}
				return m_ownMaterial;
			}
			set { sharedMaterial = value; }
		}

		// A copied renderer shares the original's material and makes its own copy on first use.
		internal override void EngineCopyFrom(Component original) {
			m_ownMaterial = null;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		private Mesh m_sharedMesh;
		// The filter's own mesh, made by the first read of mesh; null until then.
		private Mesh m_ownMesh;

		public Mesh sharedMesh {
			get { return m_sharedMesh; }
			set {
				m_sharedMesh = value;
				m_ownMesh = null;
			}
		}

		// The first read copies the shared mesh (or makes an empty one when none is set), and the
		// filter uses that mesh from then on.
		public Mesh mesh {
			get {
				if (m_ownMesh == null) {
					Mesh own = new Mesh();
					if (m_sharedMesh != null) {
						own.EngineCopyFrom(m_sharedMesh);
						own.name = m_sharedMesh.name + " Instance";
					}
					m_sharedMesh = own;
					m_ownMesh = own;
				}
				return m_ownMesh;
			}
		}

		// A copied filter shares the original's mesh and makes its own copy on first use.
		internal override void EngineCopyFrom(Component original) {
			m_ownMesh = null;
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private Color[] m_colors = new Color[0];
		private int[] m_triangles = new int[0];

		// Like Unity, the arrays go in and out as copies.
		public Vector3[] vertices {
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])m_colors.Clone(); }
			set { m_colors = (Color[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = (int[])value.Clone(); }
		}

		internal void EngineCopyFrom(Mesh source) {
			m_vertices = source.vertices;
			m_uv = source.uv;
			m_colors = source.colors;
			m_triangles = source.triangles;
		}
	}

	public class Material : Object
	{
		private Shader m_shader;
		private Color m_color = Color.white;
		private Texture m_mainTexture;
		private Vector2 m_mainTextureScale = new Vector2(1f, 1f);
		private Vector2 m_mainTextureOffset = Vector2.zero;

		public Material(Shader shader) {
			m_shader = shader;
		}

		public Material(Material source) {
			name = source.name;
			m_shader = source.m_shader;
			m_color = source.m_color;
			m_mainTexture = source.m_mainTexture;
			m_mainTextureScale = source.m_mainTextureScale;
			m_mainTextureOffset = source.m_mainTextureOffset;
		}

		public Shader shader {
			get { return m_shader; }
			set { m_shader = value; }
		}

		public Color color {
			get { return m_color; }
			set { m_color = value; }
		}

		public Texture mainTexture {
			get { return m_mainTexture; }
			set { m_mainTexture = value; }
		}

		public Vector2 mainTextureScale {
			get { return m_mainTextureScale; }
			set { m_mainTextureScale = value; }
		}

		public Vector2 mainTextureOffset {
			get { return m_mainTextureOffset; }
			set { m_mainTextureOffset = value; }
		}
	}

	public class Shader : Object
	{
		private static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		private Shader() {
		}

		// Every name gives a shader, the same one each time.
		public static Shader Find(string name) {
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader)) {
				shader = new Shader();
				shader.name = name;
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public int width {
			get { return m_width; }
		}

		public int height {
			get { return m_height; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) {
			m_width = width;
			m_height = height;
		}
	}

	public class LineRenderer : Renderer
	{
		private float m_startWidth = 1f;
		private float m_endWidth = 1f;
		private Vector3[] m_positions = new Vector3[0];

		public void SetWidth(float start, float end) {
			m_startWidth = start;
			m_endWidth = end;
		}

		// Keeps the positions already set that still fit; new ones start at zero.
		public void SetVertexCount(int count) {
			Vector3[] positions = new Vector3[count];
			System.Array.Copy(m_positions, positions, Mathf.Min(count, m_positions.Length));
			m_positions = positions;
		}

		public void SetPosition(int index, Vector3 position) {
			m_positions[index] = position;
		}

		// Read-back of what was set (the names of later Unity versions).
		public float startWidth {
			get { return m_startWidth; }
		}

		public float endWidth {
			get { return m_endWidth; }
		}

		public int positionCount {
			get { return m_positions.Length; }
		}

		public Vector3 GetPosition(int index) {
			return m_positions[index];
		}
	}

	public class TextMesh : Component
	{
		private string m_text = "";

		public string text {
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
