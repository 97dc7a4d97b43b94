// A piece of the in-game HUD: its renderer shows while the game GUI is visible.

using UnityEngine;

[AddComponentMenu("GUI/Game GUI Item")]
public class GameGUIItem : MonoBehaviour
{
	protected virtual void Update()
	{
		renderer.enabled = GameGUIManager.Visible;
	}
}
