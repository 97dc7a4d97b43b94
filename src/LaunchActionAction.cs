/*
 * Action that spawns another action queue on the processor. It passes that queue's name, action
 * feed, skippable and lockout flags, and lock need, along with this action's Waits setting. Its
 * profile lock requirement follows the launched queue. It reports Consumes when that queue
 * requires the lock. The recursive check also flags an error when the lock was already consumed
 * earlier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// \ingroup Actions
[AddComponentMenu("")]
public class LaunchActionAction : Action
{
    public ActionQueue m_actionQueueToLaunch;

    public override string ActionName
    {
        get
        {
            return "Launch Action";
        }
    }

    public override ProfileLockRequirement LockRequirement
    {
        get
        {
            // Without a queue, or with one that needs no lock, nothing is required.
            if (CanLaunchCritical())
                return ProfileLockRequirement.Consumes;
            return ProfileLockRequirement.None;
        }
    }

    public ActionQueue ActionQueueToLaunch
    {
        get
        {
            return m_actionQueueToLaunch;
        }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor)
    {
        ActionQueue launching = ActionQueueToLaunch;
        // With no queue set, the else branch saves and drops the profile lock when
        // ConsumesProfileLock is true.
        if (launching != null)
        {
            processor.Spawn(
                launching.name,
                launching.GetActionFeed(),
                launching.m_skippable,
                launching.m_lockout,
                launching.RequiresProfileLock,
                Waits
            );
        }
        else if (ConsumesProfileLock)
            processor.SaveAndDropProfileLock();
        yield break;
    }

    public override Coroutine Skip(ActionProcessor processor)
    {
        // Skipping runs the full start, so the queue is still spawned.
        return StartAction(processor);
    }

    public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
    {
        // Error state is cleared on each check, so an error left by an earlier check does not
        // persist.
        ErrorDetected = false;
        ErrorText = string.Empty;

        // here is where we actually do the work
        if (RecursiveRequiresProfileLock(incoming, visited))
        {
            // An incoming Consumes means the lock was already taken by an earlier action, so
            // launching a queue that needs it is reported as an error. Consumes is still returned.
            if (incoming == ProfileLockRequirement.Consumes)
            {
                ErrorDetected = true;
                ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
            }
            return ProfileLockRequirement.Consumes;
        }

        return ProfileLockRequirement.None;
    }

    protected bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
    {
        // recursively check our m_actionQueueToLaunch if it exists
        if (ActionQueueToLaunch == null)
            return false;

        // The copy keeps queues marked during this traversal out of the caller's set.
        var copyVisited = new HashSet<ActionQueue>(visited);
        if (ActionQueueToLaunch.RecursiveRequiresProfileLock(incoming, copyVisited))
            return true;

        return false;
    }

    protected bool CanLaunchCritical()
    {
        if (ActionQueueToLaunch == null)
            return false;

        if (ActionQueueToLaunch.RequiresProfileLock == true)
            return true;

        return false;
    }
}
