// Whether the in-game HUD shows (the system GUI is not open) and takes input (also no lockout).

public static class GameGUIManager
{
	public static bool Visible
	{
		get { return !SystemGUI.IsOpen; }
	}

	public static bool Interactive
	{
		get { return Visible && !SkippableLockout.Active; }
	}
}
