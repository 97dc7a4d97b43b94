/*
 * Action that plays a power's unlock animation on the hand.
 */
using UnityEngine;
using System.Collections;

/// \ingroup Actions
[AddComponentMenu("")]
public class PowerUnlockAnimationAction : Action
{
    public Power m_power;

    public override string ActionName
    {
        get
        {
            return "Power Unlock Animation";
        }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
        Hand.PlayAnimation(m_power.m_onUnlockAnimation.name);
        // It waits for the clip's length in seconds, so the action ends when the animation does.
        yield return new WaitForSeconds(m_power.m_onUnlockAnimation.length);
    }
}
