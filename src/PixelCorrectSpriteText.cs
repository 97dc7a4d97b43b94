/*
 * A SpriteText whose rebuild passes true for integer offsets, so SpriteFont.BuildMesh truncates
 * each line's offsets to whole units before replacing the MeshFilter's shared mesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[AddComponentMenu("Text/Pixel-correct Sprite Text")]
public class PixelCorrectSpriteText : SpriteText {
		
	protected override void RebuildMesh() {
		m_rebuildMesh = false;
		
		Mesh mesh = Font.BuildMesh(Text, Alignment, Anchor, LineSpacing, true, WrapWidth);
		
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null) {
			if (Application.isEditor && !Application.isPlaying) {
				DestroyImmediate(filter.sharedMesh);
			} else {
				Destroy(filter.sharedMesh);
			}
		}
		filter.sharedMesh = mesh;
	}
}
