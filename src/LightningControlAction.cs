/*
 * Action that sets whether the lightning flashes automatically and can trigger one flash at once.
 * Starting and skipping do the same work, so a skipped action leaves the same state.
 */
using UnityEngine;
using System.Collections;

/// \ingroup Actions
[AddComponentMenu("")]
public class LightningControlAction : Action
{
    public Lightning m_lightning;
    public bool m_flashImmediate;
    public bool m_autoFlash;

    public override string ActionName
    {
        get
        {
            return "Control Lightning";
        }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
        m_lightning.m_autoFlash = m_autoFlash;
        if (m_flashImmediate)
            m_lightning.Flash();
        // Finishes in the same step; nothing is awaited.
        yield break;
    }

    public override Coroutine Skip(ActionProcessor processor)
    {
        m_lightning.m_autoFlash = m_autoFlash;
        if (m_flashImmediate)
            m_lightning.Flash();
        return null;
    }
}
