/*
 * Opens a popup keyed by the current challenge's hint, creating a fresh message object on each
 * call. CurrentChallenge must be set first; otherwise an error is logged and no popup shows.
 */
using UnityEngine;

#pragma warning disable 0109

[AddComponentMenu("GUI/Hint Display")]
public class HintDisplay : MonoBehaviour 
{
    public static ChallengeNode CurrentChallenge { get; set; }

    public static HintDisplay m_instance;

    public static void Show()
    {
        if (CurrentChallenge == null)
        {
            Debug.LogError("Can't show null hint!");
            return;
        }
        PopupMessage message = (PopupMessage) ScriptableObject.CreateInstance(typeof(PopupMessage));
        message.key = CurrentChallenge.Hint;
        // The message is destroyed once the popup closes.
        PopupMessageDisplay.ShowMessage(message, () => { Destroy(message); });
    }

    protected void Awake()
    {
        m_instance = this;
    }

}
