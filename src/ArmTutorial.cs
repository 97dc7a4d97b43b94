/*
 * Shows one of two tutorial steps, step0 while the hand is hidden and step1 while it is shown, and
 * hides both while a skippable lockout is active. It destroys itself at start when the enabler is
 * false. m_state records which step is displayed, so renderers are toggled and the animation
 * restarted only when the step changes.
 */
using UnityEngine;

public class ArmTutorial : MonoBehaviour
{
    public StateBool m_enabler;
    public Transform m_step0;
    public Transform m_step1;

    private int m_state = -1;

    void Start()
    {
        if (!m_enabler.Value)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (SkippableLockout.Active)
        {
            // Resetting to -1 makes the matching step show again and replay its animation once the
            // lockout ends.
            m_state = -1;
            foreach (Renderer r in m_step1.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }

            foreach (Renderer r in m_step0.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }

            return;
        }

        // The m_state check stops the animation from restarting every frame.
        if (!Hand.Shown && m_state != 0)
        {
            m_state = 0;
            foreach (Renderer r in m_step1.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }

            foreach (Renderer r in m_step0.GetComponentsInChildren<Renderer>())
            {
                r.enabled = true;
            }

            m_step0.animation.Play();
        }
        
        if (Hand.Shown && m_state != 1)
        {
            m_state = 1;
            foreach (Renderer r in m_step0.GetComponentsInChildren<Renderer>())
            {
                r.enabled = false;
            }

            foreach (Renderer r in m_step1.GetComponentsInChildren<Renderer>())
            {
                r.enabled = true;
            }

            m_step1.animation.Play();
        }
    }
}
