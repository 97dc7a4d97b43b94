// The hint/skip meter: the registered puzzle's active time fills it; a full meter skips the puzzle.
using UnityEngine;

public static class HintStatus
{
	/// <summary>
	/// Seconds of active (multiplied) puzzle time that fill the meter.
	/// </summary>
	public const float kSkipTime = 120f;

	private static float s_skipTimeMultiplier = 1f;

	public static IHintUser RegisteredHintUser { get; set; }

	public static float SkipTimeMultiplier
	{
		get { return s_skipTimeMultiplier; }
		set { s_skipTimeMultiplier = value; }
	}

	/// <summary>
	/// A user destroyed while still registered counts as none, as HintButton treats it.
	/// </summary>
	private static bool HasUser
	{
		get { return (MonoBehaviour)RegisteredHintUser; }
	}

	public static float Fullness
	{
		get
		{
			if (!HasUser)
				return 1f;
			return Mathf.Min(1f, RegisteredHintUser.ActiveTime / kSkipTime);
		}
	}

	public static HintMode DetectCurrentMode()
	{
		if (!HasUser)
			return HintMode.HINT;
		if (Fullness >= 1f)
			return HintMode.SKIP;
		return HintMode.CANTSKIP;
	}

	public static void PressedHintButton()
	{
		HintMode mode = DetectCurrentMode();
		if (mode == HintMode.SKIP)
			RegisteredHintUser.Skip();
		else if (mode == HintMode.HINT)
			HintDisplay.Show();
	}
}
