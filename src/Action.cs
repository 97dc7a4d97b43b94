// Base of one step of an action queue: the ActionProcessor starts it, waits on it when it waits,
// and skips it when the run is skipped.

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// \ingroup Actions
public abstract class Action : MonoBehaviour
{
	/// <summary>
	/// When set, the run waits for this action (and the children it spawns) before the next one.
	/// </summary>
	public bool m_waits = true;

	/// <summary>
	/// Set by SkipWhilePlaying; actions that poll it end early.
	/// </summary>
	protected bool m_skipping;

	public abstract string ActionName { get; }

	public virtual ProfileLockRequirement LockRequirement
	{
		get { return ProfileLockRequirement.None; }
	}

	public bool Waits
	{
		get { return m_waits; }
	}

	public bool ConsumesProfileLock
	{
		get { return LockRequirement == ProfileLockRequirement.Consumes; }
	}

	public bool ErrorDetected { get; protected set; }

	public string ErrorText { get; protected set; }

	protected abstract IEnumerator _StartAction(ActionProcessor processor);

	public Coroutine StartAction(ActionProcessor processor)
	{
		return StartCoroutine(_StartAction(processor));
	}

	/// <summary>
	/// Applies the action's end state without playing it; the run does not wait for the result.
	/// </summary>
	public virtual Coroutine Skip(ActionProcessor processor)
	{
		return null;
	}

	public virtual void SkipWhilePlaying(ActionProcessor processor)
	{
		m_skipping = true;
	}

	/// <summary>
	/// Folds this action into the queue's lock requirement: a consuming action makes it Consumes,
	/// and is an error when a prior action already consumed the lock.
	/// </summary>
	public virtual ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited)
	{
		ErrorDetected = false;
		ErrorText = string.Empty;

		if (LockRequirement == ProfileLockRequirement.Consumes)
		{
			if (incoming == ProfileLockRequirement.Consumes)
			{
				ErrorDetected = true;
				ErrorText = "Cannot perform action \"" + ActionName + "\", criticality is removed by a prior action\n";
			}
			return ProfileLockRequirement.Consumes;
		}

		return incoming;
	}
}
