// Tests for issue 15: scene effects, each driven through the frame loop.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectTests
{
	static bool Played(AudioClip clip)
	{
		foreach (AudioSource s in (List<AudioSource>)typeof(AudioManager).GetField("s_sfxSources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
			if (s.clip == clip && s.isPlaying)
				return true;
		return false;
	}

	static int Bursts(ParticleEmitter e, int frames)
	{
		int n = 0;
		for (int i = 0; i < frames; i++)
		{
			int before = e.particleCount;
			Scene.Step();
			n += e.particleCount > before ? 1 : 0;
		}
		return n;
	}

	static ParticleEmitter Emitter(bool emit)
	{
		ParticleEmitter e = new GameObject("E", typeof(ParticleEmitter), typeof(MeshRenderer)).GetComponent<ParticleEmitter>();
		e.emit = emit;
		return e;
	}

	// Waits, enters on an edge, flies playing its frames, and re-enters after leaving the boundary.
	[Fact]
	public void ButterflyEntersFliesAndReenters()
	{
		Scene.New();
		Random.seed = 3;
		Butterfly b = new GameObject("B", typeof(Sprite)).AddComponent<Butterfly>();
		b.m_animation = ScriptableObject.CreateInstance<SpriteSequence>();
		b.m_animation.sprites = new SpriteUV[] { Scene.Uv(4, 4), Scene.Uv(4, 4) };
		b.m_boundary = new Rect(-50, -50, 100, 100);
		b.m_centerSeekingPoints = 2;
		b.m_initialDelayRandomTime = b.m_minTimeBetweenCues = b.m_maxTimeBetweenCues = b.m_baseSpeed = 1;
		b.m_frameRate = 5;
		bool was = true, inside = false;
		int entries = 0;
		for (int i = 0; i < 2000 && entries < 3; i++)
		{
			Scene.Step();
			bool wait = Scene.Get<bool>(b, "m_waiting");
			Vector3 p = b.transform.position;
			if (was && !wait)
				Assert.Equal(50f, Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.y)));
			else if (!wait)
				Assert.Same(b.m_animation.sprites[Mathf.FloorToInt(Time.time * 5) % 2], b.GetComponent<Sprite>().GetSpriteUV());
			else if (!was)
				Assert.False(b.m_boundary.Contains(p));
			entries += was && !wait ? 1 : 0;
			inside |= !wait && b.m_boundary.Contains(p);
			was = wait;
		}
		Assert.True(entries == 3 && inside);
	}

	// Flickers around the base alpha, off below the cut-off, and fades to a new colour.
	[Fact]
	public void FlickeringLightFlickersCutsOffAndFades()
	{
		Scene.New();
		Random.seed = 1;
		FlickeringLight light = new GameObject("L", typeof(MeshRenderer)).AddComponent<FlickeringLight>();
		light.LightColor = new Color(0.2f, 0.4f, 0.6f, 0.5f);
		Scene.Set(light, "m_flickerSpeed", 3f);
		float lo = 1, hi = 0;
		int off = 0;
		for (int i = 0; i < 100; i++)
		{
			if (i == 50)
				Scene.Set(light, "m_cutOff", 0.5f);
			Scene.Step();
			Color c = light.renderer.material.color;
			Assert.Equal(0.4f, c.g);
			if (i < 50)
				Assert.InRange(c.a, 0.4f, 0.6f);
			else
				Assert.True(c.a == 0 || c.a >= 0.5f);
			lo = Mathf.Min(lo, c.a);
			hi = Mathf.Max(hi, c.a);
			off += c.a == 0 ? 1 : 0;
		}
		Assert.True(hi - lo > 0.05f && off > 0 && off < 50);
		light.FadeToColor(Color.black, 1);
		Scene.Step(5);
		Assert.InRange(light.LightColor.g, 0.1f, 0.3f);
		Scene.Step(6);
		Assert.Equal(Color.black, light.LightColor);
	}

	// Flashes by itself with thunder and fades; a new flash supersedes the fade; auto flashing can be off.
	[Fact]
	public void LightningFlashesFadesAndIsSuperseded()
	{
		Scene.New();
		Random.seed = 2;
		Lightning l = new GameObject("L", typeof(MeshRenderer)).AddComponent<Lightning>();
		l.m_thunderSFX = new AudioClip[] { Scene.Audio("Thunder", 3) };
		l.m_minDelay = l.m_fadeTime = 1;
		l.m_maxDelay = 2;
		int frames = 0;
		for (; frames < 30 && !l.renderer.enabled; frames++)
			Scene.Step();
		Assert.InRange(frames, 10, 21);
		Assert.True(l.renderer.material.color.a == 0.5f && Played(l.m_thunderSFX[0]));
		Scene.Step(5);
		Assert.InRange(l.renderer.material.color.a, 0.2f, 0.3f);
		l.Flash();
		Scene.Step(7);
		Assert.InRange(l.renderer.material.color.a, 0.1f, 0.2f);
		Assert.True(l.renderer.enabled);
		Scene.Step(4);
		Assert.False(l.renderer.enabled);
		l.m_autoFlash = false;
		Scene.Step(60);
		Assert.False(l.renderer.enabled);
	}

	// Plays its sound, draws two strokes, then two more ending at the bottom corner, and goes.
	[Fact]
	public void HOHintRingDrawsADiamondInTwoPasses()
	{
		Scene.New();
		ParticleEmitter e = Emitter(false);
		e.transform.position = new Vector3(5, 5, 0);
		HOHintRing ring = e.gameObject.AddComponent<HOHintRing>();
		ring.m_sideLength = 10;
		ring.m_overlap = 0.5f;
		ring.m_particleSpacing = 0.75f;
		ring.m_slashTime = 0.2f;
		ring.m_interSlashTime = 0.3f;
		ring.m_sound = Scene.Audio("Chime", 1);
		Scene.Step(3);
		Assert.True(e.particleCount == 30 && Played(ring.m_sound));
		Scene.Step(2);
		Assert.Equal(30, e.particleCount);
		Scene.Step(2);
		Assert.Equal(60, e.particleCount);
		Assert.True((e.transform.position - new Vector3(5, -2.0710678f, 0)).magnitude < 1e-4f);
		Scene.Step(1, 20);
		Assert.True(ring == null);
	}

	// Bursts at random intervals, held while locked out or while its state's flag is off.
	[Fact]
	public void PeriodicParticlesBurstUnlessHeld()
	{
		Scene.New();
		Random.seed = 4;
		MetaState room = new GameObject("Room").AddComponent<MetaState>();
		room.m_stateNames = new string[] { "Calm", "Storm" };
		ParticleEmitter e = Emitter(false);
		e.transform.parent = room.transform;
		PeriodicParticles p = e.gameObject.AddComponent<PeriodicParticles>();
		p.m_sfx = new AudioClip[0];
		p.m_minDelay = 1;
		p.m_maxDelay = 2;
		p.m_missedDelay = 0.5f;
		p.SyncToMetaState();
		p.m_info[1].val = false;
		Assert.InRange(Bursts(e, 100), 5, 9);
		SkippableLockout.Add();
		int held = Bursts(e, 30);
		SkippableLockout.Subtract();
		Assert.True(held == 0 && Bursts(e, 6) == 1);
		room.State = 1;
		Assert.Equal(0, Bursts(e, 30));
		room.State = 0;
		Assert.Equal(1, Bursts(e, 6));
	}

	// DetailFoundEffect stops emitting, then goes; FireParticleEmitter bursts on Fire.
	[Fact]
	public void DetailFoundStopsThenGoesAndFireBursts()
	{
		Scene.New();
		ParticleEmitter e = Emitter(true);
		DetailFoundEffect found = e.gameObject.AddComponent<DetailFoundEffect>();
		found.m_emitTime = 0.45f;
		found.m_lifeTime = 1.45f;
		Scene.Step(4);
		Assert.True(e.emit);
		Scene.Step();
		Assert.False(e.emit);
		Scene.Step(9);
		Assert.True(e.particleCount > 0);
		Scene.Step();
		Assert.True(found == null);
		ParticleEmitter gun = Emitter(false);
		gun.gameObject.AddComponent<FireParticleEmitter>().m_emitter = gun;
		Scene.Step();
		gun.SendMessage("Fire");
		Assert.True(gun.particleCount > 0);
	}

	// MeshDistortor circles vertices while shown; SpinZ turns; FaceNegativeZ faces (0, 0, -1).
	[Fact]
	public void MeshDistortsSpinsAndFacesNegativeZ()
	{
		Scene.New();
		MeshFilter f = new GameObject("W", typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>();
		Vector3[] start = new Vector3[] { Vector3.zero, new Vector3(2, -2, 0) };
		f.sharedMesh = new Mesh();
		f.sharedMesh.vertices = start;
		f.gameObject.AddComponent<MeshDistortor>();
		f.gameObject.AddComponent<SpinZ>().m_spinRate = 90;
		Transform face = new GameObject("F", typeof(FaceNegativeZ)).transform;
		face.position = new Vector3(3, 0, 5);
		Scene.Step(5);
		Vector3[] v = f.mesh.vertices;
		Scene.Step(5);
		Vector3[] w = f.mesh.vertices;
		for (int i = 0; i < 2; i++)
			Assert.True(Mathf.Abs((v[i] - start[i]).magnitude - 10) + Mathf.Abs((w[i] - start[i]).magnitude - 10) < 1e-3f && (w[i] - v[i]).magnitude > 0.1f);
		Assert.InRange(f.transform.localEulerAngles.z, 89.9f, 90.1f);
		Assert.True((face.rotation * Vector3.forward - new Vector3(-3, 0, -6).normalized).magnitude < 1e-4f);
		f.renderer.enabled = false;
		Scene.Step(3);
		Assert.Equal(w[1], f.mesh.vertices[1]);
	}

	// RadialTimerMesh builds for its progress, passed corners in the progress colour; animations stagger.
	[Fact]
	public void RadialTimerBuildsAndAnimationsStagger()
	{
		Scene.New();
		MeshFilter f = new GameObject("T", typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>();
		RadialTimerMesh timer = f.gameObject.AddComponent<RadialTimerMesh>();
		timer.m_size = new Vector2(20, 10);
		timer.m_progressColor = Color.white;
		Scene.Step();
		timer.Progress = 0.3f;
		Mesh first = f.sharedMesh;
		Color[] c = first.colors;
		Assert.True(c[6].a == 1 && c[7].a == 0 && c[9].a == 0);
		Assert.True((first.vertices[4] - new Vector3(10, -5 * Mathf.Tan(0.1f * Mathf.PI), 0)).magnitude < 1e-4f);
		timer.Progress = 0.9f;
		Scene.Step();
		Assert.True(first == null && f.sharedMesh.colors[9].a == 1);

		Animation[] a = new Animation[3];
		for (int i = 0; i < 3; i++)
		{
			a[i] = new GameObject("A", typeof(Animation)).GetComponent<Animation>();
			a[i].clip = Scene.Clip("Wave", 5);
		}
		StaggeredAnimationPlay s = new GameObject("S").AddComponent<StaggeredAnimationPlay>();
		s.m_animations = a;
		s.m_interLaunchDelay = 0.5f;
		Scene.Step();
		s.SendMessage("StaggeredPlay");
		Assert.True(a[0].isPlaying && !a[1].isPlaying);
		Scene.Step(5);
		Assert.True(a[1].isPlaying && !a[2].isPlaying);
		Scene.Step(5);
		Assert.True(a[2].isPlaying);
	}
}
