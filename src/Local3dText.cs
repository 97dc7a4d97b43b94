using UnityEngine;

/// <summary>
/// Shows the localised text of its TaggedText on its TextMesh, nothing while it has none.
/// </summary>
[AddComponentMenu("Text/Local 3D Text")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
public class Local3dText : MonoBehaviour {
	public TaggedText m_text;

	protected void Update() {
		GetComponent<TextMesh>().text = m_text ? LocalText.Get(m_text.text) : string.Empty;
	}
}
