using UnityEngine;

/// <summary>
/// Scrolls its material's texture offset by a rate each second.
/// </summary>
[AddComponentMenu("Sprite/UV Scroller")]
[RequireComponent(typeof(MeshRenderer))]
public class UVScroller : MonoBehaviour {
	public Vector2 m_bgScrollRate;

	public Vector2 BgOffset {
		get {
			return renderer.material.mainTextureOffset;
		} set {
			renderer.material.mainTextureOffset = value;
		}
	}

	protected void Update() {
		BgOffset += m_bgScrollRate * Time.deltaTime;
	}
}
