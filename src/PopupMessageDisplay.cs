using UnityEngine;

/// <summary>
/// Shows one message with an OK button; OK closes it and calls back. One instance does the
/// drawing: the scene's own, or one made when first needed.
/// </summary>
[AddComponentMenu("GUI/Popup Message Display")]
public class PopupMessageDisplay : MonoBehaviour {
	[Localizable]
	const string kOkKey = "OK";
	const float kWidth = 400f;
	const float kHeight = 200f;
	const float kButtonHeight = 40f;

	protected static PopupMessageDisplay s_instance;

	protected PopupMessage m_message;
	protected System.Action m_onClosed;

	/// <summary>
	/// Shows the message in place of any shown before.
	/// </summary>
	public static void ShowMessage(PopupMessage message, System.Action onClosed = null) {
		if (s_instance == null) {
			s_instance = new GameObject("Popup Message Display").AddComponent<PopupMessageDisplay>();
		}
		s_instance.m_message = message;
		s_instance.m_onClosed = onClosed;
	}

	protected void Awake() {
		if (s_instance == null) {
			s_instance = this;
		}
	}

	protected void OnGUI() {
		if (this != s_instance || m_message == null) {
			return;
		}
		Rect box = new Rect((Screen.width - kWidth) / 2f, (Screen.height - kHeight) / 2f, kWidth, kHeight);
		GUI.Label(new Rect(box.x, box.y, box.width, box.height - kButtonHeight), LocalText.Get(m_message.key));
		if (GUI.Button(new Rect(box.x, box.yMax - kButtonHeight, box.width, kButtonHeight), LocalText.Get(kOkKey))) {
			System.Action onClosed = m_onClosed;
			m_message = null;
			m_onClosed = null;
			if (onClosed != null) {
				onClosed();
			}
		}
	}
}
