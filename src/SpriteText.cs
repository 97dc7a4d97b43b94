/*
 * Keeps a SpriteFont-built mesh in this object's MeshFilter in step with its text settings. Each
 * property setter asks for a rebuild only when the value changes; in play mode the rebuild waits
 * for LateUpdate, so several changes in one frame yield one mesh, while in the editor outside play
 * mode it runs at once. RebuildMesh destroys the previous shared mesh before assigning the new
 * one.
 */
using UnityEngine;

[AddComponentMenu("Text/SpriteText")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SpriteText : MonoBehaviour {
	[SerializeField]
	protected SpriteFont m_font;
	[SerializeField]
	protected string m_text;
	[SerializeField]
	protected TextAnchor m_anchor;
	[SerializeField]
	protected TextAlignment m_alignment;
	[SerializeField]
	protected float m_wrapWidth;
	[SerializeField]
	protected float m_lineSpacing = 1.0f;
	
	/// <summary>
	/// Starts true so the first LateUpdate builds the mesh.
	/// </summary>
	protected bool m_rebuildMesh = true;

	public SpriteFont Font {
		get {
			return m_font;
		} set {
			if (m_font != value) {
				m_font = value;
				RequestMeshRebuild();
			}
		}
	}
	
	public string Text {
		get {
			return m_text;
		} set {
			if (m_text != value) {
				m_text = value;
				RequestMeshRebuild();
			}
		}
	}
	
	public TextAnchor Anchor {
		get {
			return m_anchor;
		} set {
			if (m_anchor != value) {
				m_anchor = value;
				RequestMeshRebuild();
			}
		}
	}
	
	public TextAlignment Alignment {
		get {
			return m_alignment;
		} set {
			if (m_alignment != value) {
				m_alignment = value;
				RequestMeshRebuild();
			}
		}
	}

	public float LineSpacing {
		get {
			return m_lineSpacing;
		} set {
			if (m_lineSpacing != value) {
				m_lineSpacing = value;
				RequestMeshRebuild();
			}
		}
	}
		
	public float WrapWidth {
		get {
			return m_wrapWidth;
		} set {
			if (m_wrapWidth != value) {
				m_wrapWidth = value;
				RequestMeshRebuild();
			}
		}
	}

	[ContextMenu("Rebuild Mesh")]
	public void RequestMeshRebuild() {
		m_rebuildMesh = true;
		
		// If we're not playing, immediately rebuild the mesh for all objects.
		if (Application.isEditor && !Application.isPlaying) {
			RebuildMesh();
		}
	}
	
	protected virtual void RebuildMesh() {
		// Cleared first, so a missing font logs once rather than every frame.
		m_rebuildMesh = false;
		
		if (Font == null) {
			Debug.LogError("Cannot rebuild mesh with no Font", this);
			return;
		}
		
		Mesh mesh = Font.BuildMesh(Text, Alignment, Anchor, LineSpacing, false, WrapWidth);
		
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null) {
			if (Application.isEditor && !Application.isPlaying) {
				// Destroy is not allowed in edit mode, hence DestroyImmediate there.
				DestroyImmediate(filter.sharedMesh);
			} else {
				Destroy(filter.sharedMesh);
			}
		}
		filter.sharedMesh = mesh;
	}

	// Update is called once per frame
	protected virtual void LateUpdate() {
		if (m_rebuildMesh) {
			RebuildMesh();
		}
	}
}
