// The on-screen skip button: shown while SkipManager holds something to skip; pressing it skips.

using UnityEngine;

[AddComponentMenu("GUI/Skip Button")]
public class SkipButton : MonoBehaviour
{
	private static SkipButton s_instance;

	public static void Show()
	{
		if (s_instance)
			s_instance.SetShown(true);
	}

	public static void Hide()
	{
		if (s_instance)
			s_instance.SetShown(false);
	}

	protected void Awake()
	{
		s_instance = this;
		SetShown(SkipManager.SkippableCount > 0);
	}

	protected void SetShown(bool shown)
	{
		renderer.enabled = shown;
		collider.enabled = shown;
	}

	protected void OnInputUp()
	{
		SkipManager.TriggerSkip();
	}
}
