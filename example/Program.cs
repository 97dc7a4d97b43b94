// The example: plays the engine's part for one small scene. Three code buttons open a door when they
// are pressed in the right order: the puzzle's completion queue swaps the door's sprite to its open picture.
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Button inputs in solving order; the clicks reuse them as indexes, since each button's input
	/// is its index.
	/// </summary>
	static readonly int[] kCode = { 2, 0, 1 };

	public static int Main()
	{
		Engine.Reset();
		new GameObject("HybridInput", typeof(HybridInput));
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.transform.position = new Vector3(0, 0, -10);

		Atlas atlas = ScriptableObject.CreateInstance<Atlas>();
		atlas.texture = new Texture2D(256, 128);
		// Each picture is half of the 256 by 128 texture, u 0 closed and u 0.5 open, so 128 by 128
		// pixels.
		SpriteUV closed = Picture(atlas, "door closed", 0);
		SpriteUV open = Picture(atlas, "door open", 0.5f);
		Sprite door = new GameObject("Door", typeof(Sprite)).GetComponent<Sprite>();
		door.transform.position = new Vector3(0, 200, 5);
		door.SetSpriteUV(closed);

		GameObject queue = new GameObject("Open the door", typeof(ActionQueue));
		// The queue's run uses the Action components on its GameObject in order, so this swap is
		// its only step.
		SetSpriteUVAction swap = queue.AddComponent<SetSpriteUVAction>();
		swap.m_target = door;
		swap.m_uv = open;

		ButtonCodePuzzle puzzle = new GameObject("Button code").AddComponent<ButtonCodePuzzle>();
		puzzle.m_actionQueueOnCompleted = queue.GetComponent<ActionQueue>();
		ButtonCodeButton[] buttons = new ButtonCodeButton[3];
		for (int i = 0; i < buttons.Length; ++i)
		{
			// The collider lets HybridInput's raycast find the button and send it the input
			// messages.
			GameObject button = new GameObject("Button " + i, typeof(BoxCollider));
			button.transform.position = ButtonPosition(i);
			button.GetComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			buttons[i] = button.AddComponent<ButtonCodeButton>();
			Set(buttons[i], "m_input", i);
		}
		Set(puzzle, "m_buttons", buttons);
		Set(puzzle, "m_correctSequence", kCode);

		Engine.Step(0.1f);
		System.Console.WriteLine("Scene built: a door showing \"" + door.GetSpriteUV().name + "\", three buttons, code 2-0-1.");
		for (int i = 0; i < kCode.Length; ++i)
		{
			Vector3 at = ButtonPosition(kCode[i]);
			// Shifted by half the screen: button 2 at world (100, -100) is pressed at (100 +
			// width/2, -100 + height/2).
			Engine.Pointer(at.x + Screen.width / 2, at.y + Screen.height / 2, true);
			Engine.Step(0.1f);
			// Release in a later step than the press, so the input sees a separate down and up.
			Engine.Pointer(at.x + Screen.width / 2, at.y + Screen.height / 2, false);
			Engine.Step(0.1f);
			System.Console.WriteLine("Clicked button " + kCode[i] + ".");
		}

		int frames = 0;
		// The door changes only when the completion queue has run, so stepping goes on until it
		// opens, at most 100 steps.
		while (door.GetSpriteUV() != open && frames < 100)
		{
			Engine.Step(0.1f);
			++frames;
		}
		bool solved = door.GetSpriteUV() == open;
		System.Console.WriteLine(solved
			? "Puzzle solved: after the fanfare (" + frames + " frames) the door shows \"" + door.GetSpriteUV().name + "\"."
			: "Puzzle not solved: the door still shows \"" + door.GetSpriteUV().name + "\".");
		return solved ? 0 : 1;
	}

	static Vector3 ButtonPosition(int index)
	{
		// Index 0, 1, 2 gives x -100, 0, 100 on the row y -100.
		return new Vector3(-100 + 100 * index, -100, 0);
	}

	static SpriteUV Picture(Atlas atlas, string name, float u)
	{
		SpriteUV uv = ScriptableObject.CreateInstance<SpriteUV>();
		uv.name = name;
		uv.atlas = atlas;
		uv.uvRect = new Rect(u, 0, 0.5f, 1);
		uv.size = new Vector2(128, 128);
		return uv;
	}

	// Sets a serialized field as the editor would.
	static void Set(object target, string field, object value)
	{
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance
			| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		// GetField gives null for an unknown name, so a misspelt field throws here.
		target.GetType().GetField(field, flags).SetValue(target, value);
	}
}
