// Plays one run of actions (a queue's run, or a child run an action spawns) on a GameObject of its
// own, which goes when the run ends.

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// \ingroup Actions
[AddComponentMenu("")]
public class ActionProcessor : MonoBehaviour, ISkippable
{
	protected Action[] m_feed;
	protected int m_current;
	protected bool m_skippable;
	protected bool m_lockout;
	protected ProfileLock m_profileLock;
	protected bool m_finished;

	/// <summary>
	/// Children spawned with waits by the current action.
	/// </summary>
	protected List<ActionProcessor> m_waitingOn = new List<ActionProcessor>();

	public static ActionProcessor Launch(string name, Action[] feed, bool skippable, bool lockout, ProfileLock profileLock)
	{
		ActionProcessor processor = new GameObject(name).AddComponent<ActionProcessor>();
		processor.m_feed = feed;
		processor.m_skippable = skippable;
		processor.m_lockout = lockout;
		processor.m_profileLock = profileLock;
		processor.StartCoroutine(processor.Run());
		return processor;
	}

	/// <summary>
	/// Starts a child run. One that needs the profile lock takes this run's lock, or a new one when
	/// this run holds none; with waits, the current action's wait includes it.
	/// </summary>
	public void Spawn(string name, Action[] feed, bool skippable, bool lockout, bool requiresLock, bool waits)
	{
		ProfileLock childLock = null;
		if (requiresLock)
			childLock = (m_profileLock != null) ? TransferProfileLock() : new ProfileLock();

		ActionProcessor child = Launch(name, feed, skippable, lockout, childLock);
		if (waits)
			m_waitingOn.Add(child);
	}

	public ProfileLock TransferProfileLock()
	{
		ProfileLock held = m_profileLock;
		m_profileLock = null;
		return held;
	}

	public void SaveAndDropProfileLock()
	{
		if (m_profileLock == null)
			return;
		ProfileManager.CurrentProfile.Save();
		m_profileLock.Clear();
		m_profileLock = null;
	}

	/// <summary>
	/// Skips the current action while it plays and the rest without playing them, then ends.
	/// </summary>
	public void Skip()
	{
		m_feed[m_current].SkipWhilePlaying(this);
		for (int i = m_current + 1; i < m_feed.Length; ++i)
			m_feed[i].Skip(this);
		End();
		Destroy(gameObject);
	}

	protected IEnumerator Run()
	{
		if (m_skippable)
			SkipManager.AddSkippable(this);
		if (m_lockout)
			SkippableLockout.Add();

		for (m_current = 0; m_current < m_feed.Length; ++m_current)
		{
			Action action = m_feed[m_current];
			m_waitingOn.Clear();
			Coroutine playing = action.StartAction(this);
			if (action.Waits)
			{
				yield return playing;
				int child = 0;
				while (!m_finished && child < m_waitingOn.Count)
				{
					if (m_waitingOn[child].m_finished)
						++child;
					else
						yield return null;
				}
			}
			// A skip has ended the run meanwhile.
			if (m_finished)
				yield break;
		}
		End();
		Destroy(gameObject);
	}

	/// <summary>
	/// A run whose object goes with its scene ends there.
	/// </summary>
	protected void OnDestroy()
	{
		if (!m_finished)
			End();
	}

	protected void End()
	{
		m_finished = true;
		if (m_skippable)
			SkipManager.RemoveSkippable(this);
		if (m_lockout)
			SkippableLockout.Subtract();
		SaveAndDropProfileLock();
	}
}
