// A list of actions (the Action components on this GameObject, in order) that runs as one sequence.

using UnityEngine;
using System.Collections.Generic;

/// \ingroup Actions
[AddComponentMenu("Actions/Action Queue")]
public class ActionQueue : MonoBehaviour
{
	/// <summary>
	/// A skippable run registers with SkipManager while it plays.
	/// </summary>
	public bool m_skippable;

	/// <summary>
	/// A lockout run holds the SkippableLockout while it plays.
	/// </summary>
	public bool m_lockout;

	public Action[] GetActionFeed()
	{
		return GetComponents<Action>();
	}

	public bool RequiresProfileLock
	{
		get { return RecursiveRequiresProfileLock(ProfileLockRequirement.None, new HashSet<ActionQueue>()); }
	}

	/// <summary>
	/// A queue already visited counts as not requiring the lock, so a queue that launches itself
	/// does not loop.
	/// </summary>
	public bool RecursiveRequiresProfileLock(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		if (visited.Contains(this))
			return false;
		visited.Add(this);

		Action[] feed = GetActionFeed();
		for (int i = 0; i < feed.Length; ++i)
		{
			incoming = feed[i].CheckProfileLockRequirement(incoming, visited);
			if (incoming == ProfileLockRequirement.Consumes)
				return true;
		}
		return false;
	}

	public void StartActionQueue()
	{
		ActionProcessor.Launch(name, GetActionFeed(), m_skippable, m_lockout, RequiresProfileLock ? new ProfileLock() : null);
	}
}
