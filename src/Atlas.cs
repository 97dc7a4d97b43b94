/*
 * Lazily creates one Material per SpriteMaterial value, sharing this asset's texture, and caches
 * it; the cache array is reallocated whenever its length differs from Sprite.ShaderCount.
 */
using UnityEngine;

public class Atlas : ScriptableObject {
	public Texture2D texture;

	protected Material[] m_materials;

	public Material GetMaterial (SpriteMaterial m) {
		int i = (int)m;
		if (m_materials == null || m_materials.Length != Sprite.ShaderCount) {
			m_materials = new Material[Sprite.ShaderCount];
		}
		if (m_materials [i] == null) {
			m_materials [i] = new Material (Sprite.GetShaderForMaterial (m));
			m_materials [i].mainTexture = texture;
			m_materials [i].name = name + ": " + m;
		}
		return m_materials [i];
	}
}
