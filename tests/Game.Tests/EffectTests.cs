// Tests of scene effects.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectTests
{
	static bool Played(AudioClip c)
	{
		return ((List<AudioSource>)typeof(AudioManager).GetField("s_sfxSources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[0].clip == c;
	}

	/// <summary>
	/// Bursts steps the scene k times and counts the steps after which the emitter holds more
	/// particles than before; a step that adds and loses particles in equal measure counts as no
	/// burst. A k of zero or below returns 0, since the post-decrement test fails at once.
	/// </summary>
	static int Bursts(ParticleEmitter e, int k)
	{
		int n = 0;
		while (k-- > 0)
		{
			int c = e.particleCount;
			Scene.Step();
			n += e.particleCount > c ? 1 : 0;
		}
		return n;
	}

	static ParticleEmitter Emitter(bool emit)
	{
		// The GameObject constructor with a component type already adds the emitter, so
		// GetComponent finds that one rather than adding a second.
		ParticleEmitter e = new GameObject("E", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
		e.emit = emit;
		return e;
	}

	[Fact]
	public void ButterflyFlies()
	{
		Scene.New();
		// A fixed seed makes the random delays, and so the step counts the asserts rely on, repeat
		// from run to run.
		Random.seed = 3;
		Butterfly b = new GameObject("B", typeof(Sprite)).AddComponent<Butterfly>();
		b.m_animation = ScriptableObject.CreateInstance<SpriteSequence>();
		b.m_animation.sprites = new SpriteUV[] { Scene.Uv(4, 4), Scene.Uv(4, 4) };
		b.m_boundary = new Rect(-50, -50, 100, 100);
		b.m_centerSeekingPoints = 2;
		// The chained assignment sets all four of these fields to 1.
		b.m_initialDelayRandomTime = b.m_minTimeBetweenCues = b.m_maxTimeBetweenCues = b.m_baseSpeed = 1;
		bool was = true;
		// The loop ends after three departures, a departure being a step that goes from waiting to
		// moving; the i bound makes a butterfly that never departs fail the test instead of
		// hanging it.
		for (int i = 0, n = 0; n < 3; i++)
		{
			Assert.True(i < 999);
			Scene.Step();
			bool w = Scene.Get<bool>(b, "m_waiting");
			Vector3 p = b.transform.position;
			// ++n is at least 1, so this branch always counts the departure and checks that the
			// flight starts on the edge of Rect(-50, -50, 100, 100), where the larger of |x| and
			// |y| is 50. While flying, the sprite must follow a two-frame cycle at 24 frames per
			// unit of Time.time, e.g. time 0.05 gives floor(1.2) = 1 and frame 1. A step that
			// stops after flying must end outside the boundary.
			if (was && !w && ++n > 0)
				Assert.Equal(50f, Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.y)));
			else if (!w)
				Assert.Same(b.m_animation.sprites[Mathf.FloorToInt(Time.time * 24) % 2], b.GetComponent<Sprite>().m_spriteUV);
			else if (!was)
				Assert.False(b.m_boundary.Contains(p));
			// This step's state becomes the previous one, so the next step can find the
			// transitions.
			was = w;
		}
	}

	[Fact]
	public void LightFlickers()
	{
		Scene.New();
		Random.seed = 1;
		FlickeringLight l = new GameObject("L", typeof(MeshRenderer)).AddComponent<FlickeringLight>();
		// The loop expects green to stay at 0.4 while alpha is either 0 (off) or within 0.5 to
		// 0.6, so the flicker only changes alpha, and only upward from the base.
		l.LightColor = new Color(0, 0.4f, 0, 0.5f);
		Scene.Set(l, "m_cutOff", 0.5f);
		int off = 0;
		for (int i = 0; i < 50; i++)
		{
			Scene.Step();
			Color c = l.renderer.material.color;
			Assert.True(c.g == 0.4f && (c.a == 0 || c.a >= 0.5f && c.a <= 0.6f));
			off += c.a == 0 ? 1 : 0;
		}
		// Among the 50 steps there must be at least one off and at least one lit step.
		Assert.InRange(off, 1, 49);
		// The asserts expect about half the fade (green 0.4 down to about 0.2) after five steps,
		// and exactly the target after eleven, so the fade has to end on black rather than near
		// it.
		l.FadeToColor(Color.black, 1);
		Scene.Step(5);
		Assert.InRange(l.LightColor.g, 0.1f, 0.3f);
		Scene.Step(6);
		Assert.Equal(Color.black, l.LightColor);
	}

	[Fact]
	public void LightningFlashes()
	{
		Scene.New();
		Random.seed = 2;
		Lightning l = new GameObject("L", typeof(MeshRenderer)).AddComponent<Lightning>();
		l.m_thunderSFX = new AudioClip[] { Scene.Audio("T", 3) };
		l.m_minDelay = l.m_fadeTime = 1;
		l.m_maxDelay = 2;
		Renderer r = l.renderer;
		// n counts the steps up to and including the one that turns the renderer on, capped at 30;
		// the 10 to 21 window has to agree with the delay range of 1 to 2.
		int n = 1;
		for (Scene.Step(); n < 30 && !r.enabled; n++)
			Scene.Step();
		Assert.InRange(n, 10, 21);
		// A flash starts at alpha 0.5 and plays the thunder clip on the first sfx source.
		Assert.True(r.material.color.a == 0.5f && Played(l.m_thunderSFX[0]));
		Scene.Step(5);
		Assert.InRange(r.material.color.a, 0.2f, 0.3f);
		// A manual flash in mid-fade must restart it: seven steps later the renderer is still on
		// with alpha below 0.2.
		l.Flash();
		Scene.Step(7);
		Assert.True(r.enabled && r.material.color.a < 0.2f);
		Scene.Step(4);
		// With auto flash off, nothing may turn the renderer on again; each pass asserts before it
		// steps.
		l.m_autoFlash = false;
		for (int i = 0; i < 60; i++, Scene.Step())
			Assert.False(r.enabled);
	}

	[Fact]
	public void HintRingDraws()
	{
		Scene.New();
		ParticleEmitter e = Emitter(false);
		// The emitter starts at (5, 5, 5), the point the expected path below is measured from.
		e.transform.position = Vector3.one * 5;
		HOHintRing r = e.gameObject.AddComponent<HOHintRing>();
		r.m_sideLength = 10;
		r.m_overlap = 0.5f;
		r.m_particleSpacing = 0.75f;
		r.m_slashTime = 0.2f;
		r.m_interSlashTime = 0.3f;
		r.m_sound = Scene.Audio("C", 1);
		Scene.Step(3);
		// The first slash lays 30 particles and plays the sound; the next two steps fall in the
		// pause between slashes and add none, and the two after that add the second slash's 30.
		Assert.True(e.particleCount == 30 && Played(r.m_sound));
		Scene.Step(2);
		Assert.Equal(30, e.particleCount);
		Scene.Step(2);
		Assert.Equal(60, e.particleCount);
		// -2.071068 is 5 − 5√2, the start's y less half the diagonal of a square of side 10, so
		// the emitter is moved along the ring as it draws.
		Assert.True((e.transform.position - new Vector3(5, -2.071068f, 5)).magnitude < 1e-4f);
		// After one step of 20, Unity's bool conversion is false for the destroyed component, so
		// the ring must remove itself once it is done.
		Scene.Step(1, 20);
		Assert.False(r);
	}

	[Fact]
	public void ParticlesBurst()
	{
		Scene.New();
		Random.seed = 4;
		ParticleEmitter e = Emitter(false);
		MetaState m = e.gameObject.AddComponent<MetaState>();
		// Two state names, both null, only give the MetaState its state count.
		m.m_stateNames = new string[2];
		PeriodicParticles p = e.gameObject.AddComponent<PeriodicParticles>();
		p.m_sfx = new AudioClip[0];
		p.m_maxDelay = 2;
		p.m_minDelay = 1;
		p.SyncToMetaState();
		// Over 100 steps, with delays of 1 to 2 between bursts, 5 to 9 bursts are expected.
		Assert.InRange(Bursts(e, 100), 5, 9);
		// h is taken while the lockout is held, and it must be 0; Add and Subtract are paired so
		// the lockout ends before the last count.
		SkippableLockout.Add();
		int h = Bursts(e, 30);
		SkippableLockout.Subtract();
		// Once the lockout has ended, exactly one burst is expected in the next 11 steps.
		Assert.True(h == 0 && Bursts(e, 11) == 1);
	}

	[Fact]
	public void DetailFoundAndFire()
	{
		Scene.New();
		ParticleEmitter e = Emitter(true);
		DetailFoundEffect d = e.gameObject.AddComponent<DetailFoundEffect>();
		d.m_emitTime = 0.45f;
		// After 4 steps it still emits, by 9 it has stopped with live particles, at 14 it still
		// exists, and after the 15th step it has destroyed itself.
		d.m_lifeTime = 1.45f;
		Scene.Step(4);
		Assert.True(e.emit);
		Scene.Step(5);
		Assert.True(!e.emit && e.particleCount > 0);
		Scene.Step(5);
		Assert.True(d);
		Scene.Step();
		Assert.False(d);
		e = Emitter(false);
		e.gameObject.AddComponent<FireParticleEmitter>().m_emitter = e;
		// One step first lets the new component run its first frame; SendMessage then calls Fire
		// on every component of the object that defines it.
		Scene.Step();
		e.SendMessage("Fire");
		Assert.True(e.particleCount > 0);
	}

	[Fact]
	public void DistortSpinAndFace()
	{
		Scene.New();
		MeshFilter f = new GameObject("W", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshDistortor)).GetComponent<MeshFilter>();
		Vector3[] s = { Vector3.zero, new Vector3(2, -2, 0) };
		// The two vertices give the distortor a still point at the origin and one at (2, -2, 0).
		f.mesh.vertices = s;
		f.gameObject.AddComponent<SpinZ>().m_spinRate = 90;
		Transform t = new GameObject("F", typeof(FaceNegativeZ)).transform;
		t.position = new Vector3(3, 0, 5);
		Scene.Step(5);
		Vector3[] v = f.mesh.vertices;
		Scene.Step(5);
		Vector3[] w = f.mesh.vertices;
		// After ten steps vertex 1 must lie 10 from its rest place, and it must still move between
		// step 5 and step 10.
		Assert.True(Mathf.Abs((w[1] - s[1]).magnitude - 10) < 1e-3f && (w[1] - v[1]).magnitude > 0.1f);
		// The spin rate of 90 over these ten steps must leave the z angle within a degree of 90.
		Assert.InRange(f.transform.localEulerAngles.z, 89, 91);
		// The object's forward axis must end up pointing along -Z.
		Assert.True((t.rotation * Vector3.forward - new Vector3(0, 0, -1)).magnitude < 1e-4f);
		// With the renderer off, the distortion must stop: the vertex stays where step 10 left it.
		f.renderer.enabled = false;
		Scene.Step(3);
		Assert.Equal(w[1], f.mesh.vertices[1]);
	}

	[Fact]
	public void RadialTimerAndStagger()
	{
		Scene.New();
		MeshFilter f = new GameObject("T", typeof(MeshFilter), typeof(RadialTimerMesh)).GetComponent<MeshFilter>();
		RadialTimerMesh r = f.GetComponent<RadialTimerMesh>();
		r.m_size = new Vector2(20, 10);
		r.m_progressColor = Color.white;
		Scene.Step();
		r.Progress = 0.3f;
		Mesh m = f.sharedMesh;
		Color[] c = m.colors;
		// At progress 0.3, vertex 6 must be opaque while 7 and 9 are transparent, so the colours
		// mark which part of the sweep is filled.
		Assert.True(c[6].a == 1 && c[7].a == 0 && c[9].a == 0);
		// Vertex 4 is expected at x = 10, half the width of 20, and y = -5·tan(0.1π), about -1.62.
		Assert.True((m.vertices[4] - new Vector3(10, -5 * Mathf.Tan(0.1f * Mathf.PI), 0)).magnitude < 1e-4f);
		r.Progress = 0.9f;
		Scene.Step();
		// After the progress change and a step, the old shared mesh must be destroyed and replaced
		// by one in which vertex 9 is opaque as well.
		Assert.True(!m && f.sharedMesh.colors[9].a == 1);
		Animation[] a = new Animation[2];
		for (int i = 0; i < 2; i++)
			(a[i] = new GameObject("A", typeof(Animation)).GetComponent<Animation>()).clip = Scene.Clip("W", 5);
		StaggeredAnimationPlay s = new GameObject("S").AddComponent<StaggeredAnimationPlay>();
		s.m_animations = a;
		s.m_interLaunchDelay = 0.5f;
		Scene.Step();
		// The first animation starts at once. With a 0.5 launch delay the second is still stopped
		// after four steps and playing after five.
		s.SendMessage("StaggeredPlay");
		Assert.True(a[0].isPlaying);
		Scene.Step(4);
		Assert.False(a[1].isPlaying);
		Scene.Step();
		Assert.True(a[1].isPlaying);
	}
}
