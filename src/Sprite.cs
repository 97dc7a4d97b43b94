using UnityEngine;
using System.Collections;

/// <summary>
/// Shows one SpriteUV as a quad of its size, with the material of its atlas for this sprite's
/// SpriteMaterial. Built on first use, so it works at once on a new GameObject.
/// </summary>
[AddComponentMenu("Sprite/Sprite")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Sprite : MonoBehaviour {
	protected static readonly string[] kShaderNames = { "Sprite/Transparent", "Sprite/Additive" };

	public SpriteUV m_spriteUV;
	[SerializeField]
	protected SpriteMaterial m_spriteMaterial;

	protected Material m_material;
	/// <summary>
	/// Bumped by each SetSpriteUV and fade, so a running fade sees it has been replaced.
	/// </summary>
	protected int m_fadeId;
	/// <summary>
	/// The child showing the old UV while a crossfade runs.
	/// </summary>
	protected Sprite m_fadeOut;

	public static int ShaderCount {
		get {
			return kShaderNames.Length;
		}
	}

	public static Shader GetShaderForMaterial(SpriteMaterial m) {
		return Shader.Find(kShaderNames[(int)m]);
	}

	public SpriteMaterial SpriteMaterial {
		get {
			return m_spriteMaterial;
		} set {
			m_spriteMaterial = value;
		}
	}

	public SpriteUV GetSpriteUV() {
		return m_spriteUV;
	}

	/// <summary>
	/// Shows the UV at once, ending any crossfade; null hides the sprite.
	/// </summary>
	public void SetSpriteUV(SpriteUV uv) {
		StopFade();
		Show(uv, 1f);
	}

	/// <summary>
	/// Crossfades from the current UV to this one over the time and ends on it.
	/// </summary>
	public Coroutine FadeToSpriteUV(SpriteUV uv, float time) {
		return StartCoroutine(Crossfade(uv, time));
	}

	/// <summary>
	/// Moves the sprite so that its edges lie on whole pixels.
	/// </summary>
	public void AlignToScreen() {
		Vector3 p = transform.position;
		p.x = Mathf.RoundToInt(p.x - m_spriteUV.size.x / 2f) + m_spriteUV.size.x / 2f;
		p.y = Mathf.RoundToInt(p.y - m_spriteUV.size.y / 2f) + m_spriteUV.size.y / 2f;
		transform.position = p;
	}

	protected void Awake() {
		if (GetComponent<MeshFilter>().sharedMesh == null) {
			Show(m_spriteUV, 1f);
		}
	}

	protected IEnumerator Crossfade(SpriteUV uv, float time) {
		SpriteUV old = m_spriteUV;
		int id = StopFade();
		if (old != null) {
			m_fadeOut = new GameObject(name + " Crossfade", typeof(Sprite)).GetComponent<Sprite>();
			m_fadeOut.transform.parent = transform;
			m_fadeOut.transform.localPosition = Vector3.zero;
			m_fadeOut.transform.localRotation = Quaternion.identity;
			m_fadeOut.transform.localScale = Vector3.one;
			m_fadeOut.m_spriteMaterial = m_spriteMaterial;
		}
		for (float t = 0f; t < time; t += Time.deltaTime) {
			Show(uv, t / time);
			if (m_fadeOut) {
				m_fadeOut.Show(old, 1f - t / time);
			}
			yield return null;
			if (m_fadeId != id) {
				yield break;
			}
		}
		SetSpriteUV(uv);
	}

	protected int StopFade() {
		if (m_fadeOut) {
			Destroy(m_fadeOut.gameObject);
			m_fadeOut = null;
		}
		return ++m_fadeId;
	}

	/// <summary>
	/// Builds the quad for the UV, its vertex colours at this alpha.
	/// </summary>
	protected void Show(SpriteUV uv, float alpha) {
		m_spriteUV = uv;
		// The filter's own mesh, made on first use; a copy of this sprite gets a mesh of its own.
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (uv == null) {
			mesh.triangles = new int[0];
			mesh.vertices = new Vector3[0];
			mesh.uv = new Vector2[0];
			mesh.colors = new Color[0];
			return;
		}

		float x = uv.size.x / 2f;
		float y = uv.size.y / 2f;
		Rect r = uv.uvRect;
		Color c = new Color(1f, 1f, 1f, alpha);
		mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f) };
		mesh.uv = new Vector2[] { new Vector2(r.x, r.y), new Vector2(r.xMax, r.y), new Vector2(r.x, r.yMax), new Vector2(r.xMax, r.yMax) };
		mesh.colors = new Color[] { c, c, c, c };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };

		// The renderer keeps its material while the atlas material stays the same, so a colour
		// set through renderer.material survives a change of UV.
		Material material = uv.atlas.GetMaterial(m_spriteMaterial);
		if (material != m_material) {
			m_material = material;
			renderer.sharedMaterial = material;
		}
	}
}
