using UnityEngine;
using System.Collections;

/// \ingroup Actions
public class ReturnFromCreditsAction : Action
{
    public string m_normalScene;
    public string m_altScene;
    public OptionBool m_altOption;

    public override string ActionName
    {
        get
        {
            return "Return From Credits";
        }
    }

    /// <summary>
    /// One-shot destination set elsewhere; it wins over both scene fields and is cleared after each
    /// use.
    /// </summary>
    public static string OverrideScene
    {
        get;
        set;
    }

    public override ProfileLockRequirement LockRequirement
    {
        get
        {
            return ProfileLockRequirement.Consumes;
        }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
		// clear our lock, we got here with one so we should remove it.
		processor.TransferProfileLock().Clear();
        float fadeTime = SceneLoader.LoadSceneThroughWhite(DestNode());
        // Cleared after DestNode has read it, so a later return from the credits falls back to the
        // option-based choice.
        OverrideScene = null;
        // wait until the fade is done or skipped
        float endTime = Time.time + fadeTime;
        // Polled every frame so a skip during the fade ends the wait early; the flag is then reset
        // for reuse.
        while (Time.time < endTime && !m_skipping)
        {
            yield return 1;
        }

        m_skipping = false;
    }

    public override Coroutine Skip(ActionProcessor processor)
    {
		// clear our lock, we got here with one so we should remove it.
		processor.TransferProfileLock().Clear();	
        SceneLoader.LoadSceneThroughWhite(DestNode());
        OverrideScene = null;
        return null;
    }

    /// <summary>
    /// Order of choice is override, then alternate scene when the option is set and true, then the
    /// normal scene.
    /// </summary>
    protected string DestNode()
    {
        if (OverrideScene != null)
            return OverrideScene;
        else if (m_altOption != null && m_altOption.Value)
            return m_altScene;
        else
            return m_normalScene;
    }
}
