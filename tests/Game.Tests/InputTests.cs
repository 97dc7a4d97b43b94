// Tests of the pointer's messages, the interloper and listeners, dragging, and the HUD's visibility.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests
{
	// Logs each input message, in the forms the game's receivers use.
	class Receiver : MonoBehaviour
	{
		/// <summary>
		/// The log is static so every Receiver and the Inventory write to one list; NewScene clears
		/// it.
		/// </summary>
		public static List<string> s_log = new List<string>();
		/// <summary>
		/// Only x is logged, which is enough to tell the press point from the drag point.
		/// </summary>
		void OnInputDown(Vector2 position) { s_log.Add(name + " down " + position.x); }
		void OnInputDrag(Vector2 position) { s_log.Add(name + " drag " + position.x); }
		void OnInputUp() { s_log.Add(name + " up"); }
		void OnDragEnded() { s_log.Add(name + " ended"); }
		void OnButtonPressed() { s_log.Add(name + " pressed"); }
	}

	// Stands in for InventoryDisplay: an interloper and a listener.
	class Inventory : MonoBehaviour, IInputInterloper, IInputListener
	{
		/// <summary>
		/// Whatever the interloper methods return is m_consume; true consumes the input, as the
		/// theory's second case expects.
		/// </summary>
		public bool m_consume;
		public bool InputDown(Vector2 position, GameObject hit) { Receiver.s_log.Add("interloper down " + hit.name); return m_consume; }
		public bool InputDrag(Vector2 position, GameObject hit) { return m_consume; }
		public bool InputUp(Vector2 position, GameObject hit) { Receiver.s_log.Add("interloper up " + hit.name); return m_consume; }
		/// <summary>
		/// These are explicit implementations because IInputListener's methods share names and
		/// parameters with the interloper's and differ only in return type, which C# allows on one
		/// class only this way.
		/// </summary>
		void IInputListener.InputDown(Vector2 position, GameObject hit) { Receiver.s_log.Add("listener down " + hit.name); }
		void IInputListener.InputDrag(Vector2 position, GameObject hit) { }
		void IInputListener.InputUp(Vector2 position, GameObject hit) { Receiver.s_log.Add("listener up " + hit.name); }
	}

	static void NewScene()
	{
		Scene.NewWithInput();
		Receiver.s_log.Clear();
	}

	static GameObject Box(string name, Vector3 position)
	{
		GameObject box = Scene.Box(name, position, new Vector3(40, 40, 1));
		box.AddComponent<Receiver>();
		return box;
	}

	[Fact]
	public void PressSendsDownHoldingSendsDragToThePressedObjectAndReleaseGoesToTheNearestObjectUnderThePointerNotOnLayerTwo()
	{
		NewScene();
		Box("Part", new Vector3(-100, 0, 0));
		Box("Back", new Vector3(100, 0, 5));
		GameObject front = Box("Front", new Vector3(100, 0, 1));
		GameObject glass = new GameObject("Glass");
		Box("Pane", new Vector3(100, 0, 0)).transform.parent = glass.transform;
		// The pane under Glass is put on the ignore layer, so hits have to pass through it.
		Layer.SetLayerRecursive(glass, Layer.GetIgnore(glass));
		Renderer glow = front.AddComponent<MeshRenderer>();
		HoverGlow hover = front.AddComponent<HoverGlow>();
		hover.CanGlow = true;
		// The first press sends down to Part. The second, while still held, sends drag at x 100 to
		// Part. The release goes to Front: Pane is nearer but ignored, and Back is farther.
		Scene.Press(new Vector3(-100, 0, 0));
		Scene.Press(new Vector3(100, 0, 0));
		Scene.Release(new Vector3(100, 0, 0));
		Assert.Equal(new string[] { "Part down -100", "Part drag 100", "Front up" }, Receiver.s_log);
		Assert.Same(front, HybridInput.LastHovered);
		Assert.True(glow.enabled);
		// Clearing CanGlow turns the glow renderer off on the next step.
		hover.CanGlow = false;
		Scene.Step();
		Assert.False(glow.enabled);
	}

	[Theory]
	[InlineData(false, "interloper down Slot,Slot down 0,listener down Slot,interloper up Slot,Slot up,listener up Slot")]
	[InlineData(true, "interloper down Slot,interloper up Slot")]
	public void InterloperSeesTheInputFirstAndMayConsumeItAndListenersHearItAfterTheObject(bool consume, string expected)
	{
		NewScene();
		Box("Slot", Vector3.zero);
		Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
		inventory.m_consume = consume;
		HybridInput.RegisterInterloper(inventory);
		HybridInput.AddListener(inventory);
		Scene.Click(Vector3.zero);
		// Without consuming, the order is interloper, object, listener for down and for up;
		// consuming leaves only the interloper's two lines.
		Assert.Equal(expected, string.Join(",", Receiver.s_log.ToArray()));
	}

	[Fact]
	public void DraggableFollowsThePointerKeepingItsOffsetAndZAndSaysWhenTheDragEnds()
	{
		NewScene();
		GameObject piece = Box("Piece", new Vector3(10, 0, 5));
		piece.AddComponent<Draggable>();
		Scene.Press(Vector3.zero);
		Scene.Press(new Vector3(100, 50, 0));
		// The piece moves by the pointer's change from (0, 0) to (100, 50), keeping its offset of
		// 10 and its z of 5.
		Assert.Equal(new Vector3(110, 50, 5), piece.transform.position);
		Scene.Release(new Vector3(100, 50, 0));
		Assert.Equal("Piece ended", Receiver.s_log[Receiver.s_log.Count - 1]);
		Scene.Release(Vector3.zero);
		// A later release elsewhere must not move the piece again.
		Assert.Equal(new Vector3(110, 50, 5), piece.transform.position);
	}

	[Fact]
	public void HudFadesAndHidesWhileTheSystemGuiIsOpenOrASubtitlePlaysTakesPressesOnlyWhileInteractiveAndTheBadgeShowsForItsVariable()
	{
		NewScene();
		GameObject button = Box("Hint", Vector3.zero);
		Renderer shown = button.AddComponent<MeshRenderer>();
		button.AddComponent<FadingButton3D>();
		button.AddComponent<OnGUIText>().m_text = "Hint";
		Renderer hud = new GameObject("Hud", typeof(MeshRenderer), typeof(HideDuringSubtitles)).GetComponent<Renderer>();
		StateBool done = ScriptableObject.CreateInstance<StateBool>();
		CEBadge badge = new GameObject("Badge").AddComponent<CEBadge>();
		Scene.Set(badge, "m_variable", done);
		Vector3 away = new Vector3(0, 100, 0);
		// While its variable is false, the badge sits at the hidden offset; setting it true moves
		// the badge to the origin at once.
		Scene.Set(badge, "m_hiddenOffset", away);
		Scene.Step(4);
		Assert.Equal(Color.white, shown.material.color);
		Assert.Contains("Label:Hint", Engine.Controls);
		Assert.True(hud.enabled);
		Assert.Equal(away, badge.transform.position);
		done.Value = true;
		Assert.Equal(Vector3.zero, badge.transform.position);
		Scene.Click(Vector3.zero);
		Assert.Contains("Hint pressed", Receiver.s_log);
		// With the options state open, the button fades to clear, moves to layer 2, loses its
		// label, the HUD renderer turns off and the badge is hidden again.
		SystemGUI.PushState("options");
		Scene.Step(4);
		Assert.Equal(Color.clear, shown.material.color);
		Assert.Equal(2, button.layer);
		Assert.DoesNotContain("Label:Hint", Engine.Controls);
		Assert.False(hud.enabled);
		Assert.Equal(away, badge.transform.position);
		// SetStateStack is called with no states before the subtitle part.
		SystemGUI.SetStateStack();
		SubtitledAudio line = ScriptableObject.CreateInstance<SubtitledAudio>();
		line.clip = Scene.Audio("Line", 1f);
		AudioManager.VoiceVolume = 0.6f;
		Subtitles.PlaySubtitle(line);
		// The voice volume set above must reach the first sfx source that plays the line.
		Assert.Equal(0.6f, Scene.Get<List<AudioSource>>(typeof(AudioManager), "s_sfxSources")[0].volume);
		Scene.Step();
		// The HUD stays hidden while the line of length 1 plays and is shown again ten steps
		// later.
		Assert.False(hud.enabled);
		Scene.Step(10);
		Assert.True(hud.enabled);
		// With a lockout held, the button is back to full white but ignores the click.
		SkippableLockout.Add();
		Scene.Step(4);
		Assert.Equal(Color.white, shown.material.color);
		Receiver.s_log.Clear();
		Scene.Click(Vector3.zero);
		Assert.Empty(Receiver.s_log);
	}

	[Fact]
	public void InventoryScrollButtonFadesInSwapsToItsHoverUvAndScrollsTheBarWhileHeld()
	{
		NewScene();
		GameObject bar = new GameObject("Inventory");
		// The bar is kept inactive, and its static instance and the Hidden property's backing
		// field are set by reflection.
		bar.active = false;
		InventoryDisplay display = bar.AddComponent<InventoryDisplay>();
		Scene.Set(display, "s_instance", display);
		Scene.Set(display, "<Hidden>k__BackingField", false);
		GameObject arrow = Box("Right", Vector3.zero);
		Sprite sprite = arrow.AddComponent<Sprite>();
		InventoryScrollButton scroll = arrow.AddComponent<InventoryScrollButton>();
		scroll.m_sprite = sprite;
		scroll.m_regularUV = Scene.Uv(40, 40);
		scroll.m_hoverUV = Scene.Uv(40, 40);
		scroll.m_adjustment = 3;
		sprite.SetSpriteUV(scroll.m_regularUV);
		Scene.Step(5);
		// After five steps the arrow has faded in to alpha 0.5 and still shows its regular UV.
		Assert.Equal(0.5f, arrow.GetComponent<Renderer>().material.color.a);
		Assert.Same(scroll.m_regularUV, sprite.GetSpriteUV());
		// A release over the arrow acts as a hover and swaps to the hover UV.
		Scene.Release(Vector3.zero);
		Assert.Same(scroll.m_hoverUV, sprite.GetSpriteUV());
		Scene.Press(Vector3.zero);
		Scene.Press(Vector3.zero);
		// Holding the press sets the bar's scroll target to the adjustment, 3.
		Assert.Equal(3f, Scene.Get<float>(display, "m_smoothScrollTarget"));
	}
}
