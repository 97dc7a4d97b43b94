using UnityEngine;

#pragma warning disable 0109

[AddComponentMenu("GUI/Hint Display")]
public class HintDisplay : MonoBehaviour 
{
    public static ChallengeNode CurrentChallenge { get; set; }

    public static HintDisplay m_instance;

    /// <summary>
    /// Shows the current challenge's hint as a popup. With no challenge it logs an error and shows
    /// nothing.
    /// </summary>
    public static void Show()
    {
        if (CurrentChallenge == null)
        {
            Debug.LogError("Can't show null hint!");
            return;
        }
        // This is most definitely leaking like a goddamned sieve
        Debug.LogWarning("This is leaking your memory");
        PopupMessage message = (PopupMessage) ScriptableObject.CreateInstance(typeof(PopupMessage));
        message.key = CurrentChallenge.Hint;
        PopupMessageDisplay.ShowMessage(message, null);
    }

    protected void Awake()
    {
        m_instance = this;
    }

}
