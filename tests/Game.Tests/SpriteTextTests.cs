// The frame loop reaches the game's code, and a SpriteText shows its text.
using UnityEngine;
using Xunit;

public class SpriteTextTests
{
	static SpriteFont.SpriteChar Char(char c, float width, float u)
	{
		SpriteFont.SpriteChar sc = new SpriteFont.SpriteChar();
		sc.m_index = c;
		sc.m_width = width;
		sc.m_vert = new Rect(0, -10, width, 10);
		sc.m_uv = new Rect(u, 0.5f, 0.1f, 0.25f);
		return sc;
	}

	[Fact]
	public void SpriteTextShowsItsTextAsAQuadPerCharacterAndRebuildsWhenItChanges()
	{
		Scene.New();
		SpriteFont font = ScriptableObject.CreateInstance<SpriteFont>();
		font.m_lineSpacing = 12;
		font.m_chars = new SpriteFont.SpriteChar[] { Char('a', 10, 0f), Char('b', 6, 0.1f), Char(' ', 4, 0.2f) };
		SpriteText text = new GameObject("Text", typeof(SpriteText)).GetComponent<SpriteText>();
		text.Font = font;
		text.Alignment = TextAlignment.Center;
		text.Anchor = TextAnchor.UpperLeft;
		text.WrapWidth = 20;
		text.Text = "ab a";
		Scene.Step();

		// "ab" (16 wide) on the first line; the space breaks the line and "a" (10 wide) goes on
		// the second, centred under the first.
		Mesh mesh = text.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		Assert.Equal(new Vector3(0, -10, 0), v[0]);
		Assert.Equal(new Vector3(16, 0, 0), v[7]);
		Assert.Equal(new Vector3(3, -22, 0), v[8]);
		Assert.Equal(new Vector3(13, -12, 0), v[11]);
		Assert.Equal(new Vector2(0.1f, 0.75f), mesh.uv[4]);

		text.Text = "b";
		Assert.Same(mesh, text.GetComponent<MeshFilter>().sharedMesh);
		Scene.Step();
		Assert.True(mesh == null);
		Mesh rebuilt = text.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(4, rebuilt.vertices.Length);
		Assert.Equal(new Vector3(6, 0, 0), rebuilt.vertices[3]);
	}
}
