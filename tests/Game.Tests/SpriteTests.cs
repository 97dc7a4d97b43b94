// Tests of sprites, crossfades, sprite animation, sprite text, localised text and UV scrolling.
using UnityEngine;
using Xunit;

/// <summary>
/// Builds sprites, text meshes and animators on bare GameObjects, steps the frame loop, and checks
/// the vertices, UVs, vertex colours and materials they produce. Pictures come from Scene.Uv, so a
/// picture's size in pixels sets the size of its quad. Font gives a font of two characters, 'a' and
/// 'b', whose only setting is the glyph width.
/// </summary>
public class SpriteTests
{
	static T New<T>(string name)
	{
		return new GameObject(name, typeof(T)).GetComponent<T>();
	}

	static SpriteFont Font(float width)
	{
		SpriteFont font = ScriptableObject.CreateInstance<SpriteFont>();
		font.m_lineSpacing = 11;
		font.m_chars = new SpriteFont.SpriteChar[2];
		for (int i = 0; i < 2; i++)
		{
			font.m_chars[i] = new SpriteFont.SpriteChar();
			font.m_chars[i].m_index = "ab"[i];
			font.m_chars[i].m_width = width;
			// Each glyph spans y from -10 to 0, so a line's quads sit below the text origin. The
			// line spacing of 11 moves the next line down.
			font.m_chars[i].m_vert = new Rect(0, -10, width, 10);
			font.m_chars[i].m_uv = new Rect(0.1f * i, 0, 0.1f, 0.1f);
		}
		return font;
	}

	static TaggedText Tagged(string key)
	{
		TaggedText text = ScriptableObject.CreateInstance<TaggedText>();
		text.text = key;
		return text;
	}

	[Fact]
	public void SpriteIsSizedAndTexturedByItsUVAtOnceAndHiddenByNullAndSpritesOfOneAtlasAndMaterialShareOneMaterial()
	{
		Scene.New();
		// A 40 by 20 picture gives a centred quad from (-20, -10) to (20, 10). Replacing its
		// uvRect makes the corners' UVs run from (0.5, 0.25) to (0.75, 0.375).
		SpriteUV uv = Scene.Uv(40, 20), big = Scene.Uv(16, 16);
		uv.uvRect = new Rect(0.5f, 0.25f, 0.25f, 0.125f);
		// On the same atlas with the same material, B shares the sprite's material. Additive gets
		// another material that uses the same texture.
		big.atlas = uv.atlas;
		Sprite sprite = New<Sprite>("Sprite"), b = New<Sprite>("B"), additive = New<Sprite>("Additive");
		additive.SpriteMaterial = SpriteMaterial.Additive;
		sprite.SetSpriteUV(uv);
		b.SetSpriteUV(big);
		additive.SetSpriteUV(uv);
		Mesh mesh = sprite.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(-20, -10, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(20, 10, 0), mesh.vertices[3]);
		Assert.Equal(new Vector2(0.5f, 0.25f), mesh.uv[0]);
		Assert.Equal(new Vector2(0.75f, 0.375f), mesh.uv[3]);
		// Six indices make the two triangles of one quad.
		Assert.Equal(6, mesh.triangles.Length);
		Assert.Same(uv.atlas.texture, sprite.renderer.sharedMaterial.mainTexture);
		Assert.Same(sprite.renderer.sharedMaterial, b.renderer.sharedMaterial);
		Assert.NotSame(sprite.renderer.sharedMaterial, additive.renderer.sharedMaterial);
		Assert.Same(uv.atlas.texture, additive.renderer.sharedMaterial.mainTexture);
		sprite.SetSpriteUV(null);
		Assert.Null(sprite.GetSpriteUV());
		Assert.Empty(sprite.GetComponent<MeshFilter>().sharedMesh.triangles);
	}

	[Fact]
	public void GalleryImageCrossfadesToTheNextImageOnEachClickAndWraps()
	{
		Scene.NewWithInput();
		SpriteUV[] images = { Scene.Uv(10, 10), Scene.Uv(20, 20), Scene.Uv(30, 30) };
		// A 50 by 50 collider at the origin lets clicks at zero reach the gallery.
		GameObject go = Scene.Box("Gallery", Vector3.zero, new Vector3(50, 50, 1));
		GalleryImage gallery = go.AddComponent<GalleryImage>();
		Scene.Set(gallery, "m_images", images);
		Scene.Set(gallery, "m_transitionTime", 0.3f);
		Scene.Step();
		Sprite sprite = go.GetComponent<Sprite>();
		Assert.Same(images[0], sprite.GetSpriteUV());
		// Each click starts a crossfade: a child sprite holds the previous image, the two alphas
		// add up to 1, and input is locked out. Four steps (0.4 s) finish the 0.3 s fade, and the
		// third click wraps round to image 0.
		for (int i = 1; i <= 3; i++)
		{
			Scene.Click(Vector3.zero);
			Assert.True(SkippableLockout.Active);
			Sprite[] both = sprite.GetComponentsInChildren<Sprite>();
			Assert.Equal(2, both.Length);
			Assert.Same(images[i - 1], both[1].GetSpriteUV());
			float alpha = sprite.GetComponent<MeshFilter>().sharedMesh.colors[0].a;
			Assert.InRange(alpha, 0.1f, 0.9f);
			Assert.Equal(1f - alpha, both[1].GetComponent<MeshFilter>().sharedMesh.colors[0].a, 4);
			Scene.Step(4);
			Assert.False(SkippableLockout.Active);
			Assert.Same(images[i % 3], sprite.GetSpriteUV());
			Assert.Single(sprite.GetComponentsInChildren<Sprite>());
			Assert.Equal(1f, sprite.GetComponent<MeshFilter>().sharedMesh.colors[0].a);
		}
	}

	[Fact]
	public void SpriteAnimationPlaysItsSequenceForItsDuration()
	{
		Scene.New();
		SpriteSequence sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		sequence.sprites = new SpriteUV[] { Scene.Uv(10, 10), Scene.Uv(20, 20), Scene.Uv(30, 30) };
		SpriteAnimation anim = New<SpriteAnimation>("Tube");
		// At 10 frames a second with steps of 0.1 s, each step shows the next sprite.
		anim.m_frameRate = 10;
		DecantingControl[] controls = new DecantingControl[4];
		for (int i = 0; i < 4; i++)
			controls[i] = New<DecantingControl>("Control");
		TubeDecantingControlRotator rotator = New<TubeDecantingControlRotator>("Rotator");
		Scene.Set(rotator, "m_controls", controls);
		Scene.Set(rotator, "m_spriteAnim", anim);
		Scene.Set(rotator, "m_spriteSequences", new SpriteSequence[] { sequence, sequence, sequence, sequence });
		Scene.Step();
		rotator.SendMessage("OnInputDown");
		Sprite sprite = anim.GetComponent<Sprite>();
		Assert.Same(sequence.sprites[0], sprite.GetSpriteUV());
		Scene.Step();
		Assert.Same(sequence.sprites[1], sprite.GetSpriteUV());
		Scene.Step();
		// Control 0 is still on layer 0 after two steps, and moves to layer 2 on the step that
		// shows the last sprite; control 1 stays on 0.
		Assert.Equal(0, controls[0].gameObject.layer);
		Scene.Step();
		Assert.Same(sequence.sprites[2], sprite.GetSpriteUV());
		Assert.Equal(2, controls[0].gameObject.layer);
		Assert.Equal(0, controls[1].gameObject.layer);
	}

	[Fact]
	public void PixelCorrectSpriteTextLaysItsMeshOnWholeUnitsAndSpriteTextFeederSetsTheLocalisedTextWithLineBreaksBeforeTheFirstMesh()
	{
		Scene.New();
		PixelCorrectSpriteText text = New<PixelCorrectSpriteText>("Text");
		text.Font = Font(5);
		text.Anchor = TextAnchor.MiddleCenter;
		// The key holds a backslash followed by n, which the feeder turns into a real line break
		// before the first mesh is built.
		Scene.Set(text.gameObject.AddComponent<SpriteTextFeeder>(), "m_text", Tagged("aba\\nb"));
		Scene.Step();
		Assert.Equal("aba\nb", text.Text);
		Vector3[] vertices = text.GetComponent<MeshFilter>().sharedMesh.vertices;
		Assert.Equal(new Vector3(-7, 1, 0), vertices[0]);
		// Vertices 0 to 11 are the three quads of "aba", and vertex 12 begins "b" on the next
		// line, 11 units lower.
		Assert.Equal(vertices[0].y - 11, vertices[12].y);
		foreach (Vector3 v in vertices)
		{
			Assert.Equal((float)Mathf.RoundToInt(v.x), v.x);
			Assert.Equal((float)Mathf.RoundToInt(v.y), v.y);
		}
	}

	[Fact]
	public void ArmTextGrowsAndFadesEachCharacterWithItsFadeParam()
	{
		Scene.New();
		ArmText text = New<ArmText>("Arm");
		text.m_font = Font(10);
		text.m_text = "ab";
		text.m_anchor = TextAnchor.UpperLeft;
		Scene.Step();
		Mesh mesh = text.GetComponent<MeshFilter>().sharedMesh;
		// At the starting fade, the first 10-wide glyph is collapsed to its centre (5, -5) and is
		// fully transparent.
		Assert.Equal(new Vector3(5, -5, 0), mesh.vertices[0]);
		Assert.True(mesh.colors[0].a <= 0f);
		text.m_fadeParam = 2f;
		Scene.Step();
		mesh = text.GetComponent<MeshFilter>().sharedMesh;
		// With fade 2, both glyphs are at full size: "a" starts at (0, -10) and "b" ends at (20,
		// 0), opaque.
		Assert.Equal(new Vector3(0, -10, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(20, 0, 0), mesh.vertices[7]);
		Assert.True(mesh.colors[7].a >= 1f);
	}

	[Fact]
	public void UVScrollerScrollsByItsRateAndLinearComboDialSnapsItToASymbol()
	{
		Scene.New();
		LinearComboDial dial = New<LinearComboDial>("Dial");
		dial.m_symbolCount = 4;
		dial.m_symbol = 1;
		Scene.Step();
		UVScroller scroller = dial.GetComponent<UVScroller>();
		// Symbol 1 of 4 snaps the offset to 1/4 = 0.25.
		Assert.Equal(new Vector2(0, 0.25f), scroller.BgOffset);
		scroller.m_bgScrollRate = new Vector2(0, 0.5f);
		Scene.Step();
		// 0.5 per second for one 0.1 s step adds 0.05, taking 0.25 to 0.3.
		Assert.Equal(0.3f, scroller.BgOffset.y, 4);
	}
}
