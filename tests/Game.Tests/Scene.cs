// Shared helpers for the tests: a fresh scene built through the engine stand-in, frames, and the pointer.
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	/// Destroys the last scene, points the profiles at a fresh folder (a restart of the game keeps it) and adds
	/// an orthographic camera at (0, 0, -10): world (x, y) is screen (x + 512, y + 384).
	public static void New(bool restart = false)
	{
		Engine.Reset();
		string path = restart ? Application.persistentDataPath : Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.transform.position = new Vector3(0, 0, -10);
		// The game's statics outlive a scene, as in Unity: none is left held by a test that stopped.
		Static(typeof(SkippableLockout), "s_count", 0);
		Static(typeof(ProfileLock), "s_held", 0);
		Static(typeof(HybridInput), "s_interloper", null);
		Static(typeof(Hand), "m_shown", false);
		Static(typeof(PowerManager), "m_anyPowerUsable", false);
		Static(typeof(Book), "m_bookVisibility", false);
		Get<System.Collections.Generic.List<string>>(typeof(SystemGUI), "s_stateStack").Clear();
		Get<System.Collections.Generic.List<StateVariable>>(typeof(StateManager), "s_variables").Clear();
		Static(typeof(ProfileManager), "s_currentProfile", null);
	}

	/// A fresh scene whose first object runs HybridInput, as the game's scenes do.
	public static void NewWithInput()
	{
		New();
		new GameObject("HybridInput", typeof(HybridInput));
	}

	public static void Step(int frames = 1, float deltaTime = 0.1f)
	{
		for (int i = 0; i < frames; ++i)
			Engine.Step(deltaTime);
	}

	/// Presses there, or drags there while pressed.
	public static void Press(Vector3 world)
	{
		Engine.Pointer(world.x + 512, world.y + 384, true);
		Step();
	}

	public static void Release(Vector3 world)
	{
		Engine.Pointer(world.x + 512, world.y + 384, false);
		Step();
	}

	public static void Click(Vector3 world)
	{
		Press(world);
		Release(world);
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name, typeof(BoxCollider));
		box.transform.position = position;
		box.GetComponent<BoxCollider>().size = size;
		return box;
	}

	public static AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// Sets a field as the editor would, serialized private ones included (searching the base types too).
	public static void Set(object target, string field, object value)
	{
		Field(target, field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)Field(target, field).GetValue(target);
	}

	/// Sets a static field of a type.
	public static void Static(System.Type type, string field, object value)
	{
		Field(type, field).SetValue(null, value);
	}

	/// A field of the target's type, or of the target when it is a System.Type.
	static FieldInfo Field(object target, string field)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		System.Type start = target as System.Type;
		for (System.Type type = start ?? target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, flags);
			if (info != null)
				return info;
		}
		throw new System.MissingFieldException(target.ToString(), field);
	}

	/// A picture of that size in pixels on a fresh atlas.
	public static SpriteUV Uv(float width, float height)
	{
		Atlas atlas = ScriptableObject.CreateInstance<Atlas>();
		atlas.texture = new Texture2D(256, 256);
		SpriteUV uv = ScriptableObject.CreateInstance<SpriteUV>();
		uv.atlas = atlas;
		uv.uvRect = new Rect(0, 0, width / 256, height / 256);
		uv.size = new Vector2(width, height);
		return uv;
	}

	public static AudioClip Audio(string name, float length)
	{
		return AudioClip.Create(name, (int)(length * 1000), 1, 1000, false);
	}
}
