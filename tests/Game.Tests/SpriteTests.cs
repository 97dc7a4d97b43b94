// Tests for issue 6: sprites, crossfades, sprite animation, sprite text, localised text and UV scrolling.
using UnityEngine;
using Xunit;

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
	public void SpriteIsSizedAndTexturedByItsUVAtOnceAndHiddenByNull()
	{
		Scene.New();
		SpriteUV uv = Scene.Uv(40, 20);
		uv.uvRect = new Rect(0.5f, 0.25f, 0.25f, 0.125f);
		Sprite sprite = New<Sprite>("Sprite");
		sprite.SetSpriteUV(uv);
		Mesh mesh = sprite.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(-20, -10, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(20, 10, 0), mesh.vertices[3]);
		Assert.Equal(new Vector2(0.5f, 0.25f), mesh.uv[0]);
		Assert.Equal(new Vector2(0.75f, 0.375f), mesh.uv[3]);
		Assert.Equal(6, mesh.triangles.Length);
		Assert.Same(uv.atlas.texture, sprite.renderer.sharedMaterial.mainTexture);
		sprite.SetSpriteUV(null);
		Assert.Null(sprite.GetSpriteUV());
		Assert.Empty(sprite.GetComponent<MeshFilter>().sharedMesh.triangles);
	}

	[Fact]
	public void SpritesOfOneAtlasAndMaterialShareOneMaterial()
	{
		Scene.New();
		SpriteUV small = Scene.Uv(8, 8), big = Scene.Uv(16, 16);
		big.atlas = small.atlas;
		Sprite a = New<Sprite>("A"), b = New<Sprite>("B"), additive = New<Sprite>("Additive");
		additive.SpriteMaterial = SpriteMaterial.Additive;
		a.SetSpriteUV(small);
		b.SetSpriteUV(big);
		additive.SetSpriteUV(small);
		Assert.Same(a.renderer.sharedMaterial, b.renderer.sharedMaterial);
		Assert.NotSame(a.renderer.sharedMaterial, additive.renderer.sharedMaterial);
		Assert.Same(small.atlas.texture, additive.renderer.sharedMaterial.mainTexture);
	}

	[Fact]
	public void CrossfadeShowsBothUVsThenEndsOnTheNewOne()
	{
		Scene.New();
		SpriteUV from = Scene.Uv(10, 10), to = Scene.Uv(30, 30);
		Sprite sprite = New<Sprite>("Sprite");
		sprite.SetSpriteUV(from);
		sprite.FadeToSpriteUV(to, 1f);
		Scene.Step(5);
		Sprite[] both = sprite.GetComponentsInChildren<Sprite>();
		Assert.Equal(2, both.Length);
		Assert.Same(from, both[1].GetSpriteUV());
		float alpha = sprite.GetComponent<MeshFilter>().sharedMesh.colors[0].a;
		Assert.InRange(alpha, 0.1f, 0.9f);
		Assert.Equal(1f - alpha, both[1].GetComponent<MeshFilter>().sharedMesh.colors[0].a, 4);
		Scene.Step(6);
		Assert.Single(sprite.GetComponentsInChildren<Sprite>());
		Assert.Same(to, sprite.GetSpriteUV());
		Assert.Equal(new Vector3(15, 15, 0), sprite.GetComponent<MeshFilter>().sharedMesh.vertices[3]);
		Assert.Equal(1f, sprite.GetComponent<MeshFilter>().sharedMesh.colors[0].a);
	}

	[Fact]
	public void GalleryImageCrossfadesToTheNextImageOnEachClickAndWraps()
	{
		Scene.NewWithInput();
		SpriteUV[] images = { Scene.Uv(10, 10), Scene.Uv(20, 20), Scene.Uv(30, 30) };
		GameObject go = Scene.Box("Gallery", Vector3.zero, new Vector3(50, 50, 1));
		GalleryImage gallery = go.AddComponent<GalleryImage>();
		Scene.Set(gallery, "m_images", images);
		Scene.Set(gallery, "m_transitionTime", 0.3f);
		Scene.Step();
		Sprite sprite = go.GetComponent<Sprite>();
		Assert.Same(images[0], sprite.GetSpriteUV());
		for (int i = 1; i <= 3; i++)
		{
			Scene.Click(Vector3.zero);
			Assert.True(SkippableLockout.Active);
			Scene.Step(4);
			Assert.False(SkippableLockout.Active);
			Assert.Same(images[i % 3], sprite.GetSpriteUV());
			Assert.Single(sprite.GetComponentsInChildren<Sprite>());
		}
	}

	[Fact]
	public void SpriteAnimationPlaysItsSequenceForItsDuration()
	{
		Scene.New();
		SpriteSequence sequence = ScriptableObject.CreateInstance<SpriteSequence>();
		sequence.sprites = new SpriteUV[] { Scene.Uv(10, 10), Scene.Uv(20, 20), Scene.Uv(30, 30) };
		SpriteAnimation anim = New<SpriteAnimation>("Tube");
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
		Assert.Equal(0, controls[0].gameObject.layer);
		Scene.Step();
		Assert.Same(sequence.sprites[2], sprite.GetSpriteUV());
		Assert.Equal(2, controls[0].gameObject.layer);
		Assert.Equal(0, controls[1].gameObject.layer);
	}

	[Fact]
	public void PixelCorrectSpriteTextLaysItsMeshOnWholeUnits()
	{
		Scene.New();
		PixelCorrectSpriteText text = New<PixelCorrectSpriteText>("Text");
		text.Font = Font(5);
		text.Anchor = TextAnchor.MiddleCenter;
		text.Text = "aba";
		Scene.Step();
		Vector3[] vertices = text.GetComponent<MeshFilter>().sharedMesh.vertices;
		Assert.Equal(new Vector3(-7, -5, 0), vertices[0]);
		foreach (Vector3 v in vertices)
		{
			Assert.Equal((float)Mathf.RoundToInt(v.x), v.x);
			Assert.Equal((float)Mathf.RoundToInt(v.y), v.y);
		}
	}

	[Fact]
	public void SpriteTextFeederSetsTheLocalisedTextWithLineBreaksBeforeTheFirstMesh()
	{
		Scene.New();
		SpriteText text = New<SpriteText>("Label");
		text.Font = Font(10);
		Scene.Set(text.gameObject.AddComponent<SpriteTextFeeder>(), "m_text", Tagged("ab\\nb"));
		Scene.Step();
		Assert.Equal("ab\nb", text.Text);
		Vector3[] vertices = text.GetComponent<MeshFilter>().sharedMesh.vertices;
		Assert.Equal(vertices[0].y - 11, vertices[8].y);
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
		Assert.Equal(new Vector3(5, -5, 0), mesh.vertices[0]);
		Assert.True(mesh.colors[0].a <= 0f);
		text.m_fadeParam = 2f;
		Scene.Step();
		mesh = text.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(new Vector3(0, -10, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(20, 0, 0), mesh.vertices[7]);
		Assert.True(mesh.colors[7].a >= 1f);
	}

	[Fact]
	public void Local3dTextShowsItsTaggedTextAndNothingWithout()
	{
		Scene.New();
		Local3dText label = New<Local3dText>("Label");
		label.m_text = Tagged("Hint");
		Scene.Step();
		Assert.Equal("Hint", label.GetComponent<TextMesh>().text);
		label.m_text = null;
		Scene.Step();
		Assert.Equal("", label.GetComponent<TextMesh>().text);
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
		Assert.Equal(new Vector2(0, 0.25f), scroller.BgOffset);
		scroller.m_bgScrollRate = new Vector2(0, 0.5f);
		Scene.Step();
		Assert.Equal(0.3f, scroller.BgOffset.y, 4);
		scroller.m_bgScrollRate = Vector2.zero;
		dial.Move(1);
		Scene.Step(4);
		Assert.Equal(new Vector2(0, 0.5f), scroller.BgOffset);
		Assert.Equal(2, dial.m_symbol);
	}
}
