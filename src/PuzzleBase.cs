// Base of every puzzle: whether it can be and is active, its help, its skip and its completion run.
using UnityEngine;
using System.Collections;

public abstract class PuzzleBase : MonoBehaviour, IHintUser
{
	public ActionQueue m_actionQueueOnCompleted;

	protected static PuzzleBase m_activePuzzle;
	protected float m_timePassed;

	public abstract bool Active { get; set; }

	public virtual bool CanBeActive
	{
		get { return Layer.IsInputLayer(gameObject); }
	}

	public virtual bool HelpAvailable
	{
		get { return false; }
	}

	public float ActiveTime
	{
		get { return m_timePassed; }
	}

	public virtual void OnHelpRequest()
	{
	}

	public virtual void Skip()
	{
		StartCoroutine(OnCompleted());
	}

	protected virtual IEnumerator OnCompleted()
	{
		SkippableLockout.Add();
		yield return CompletionFanfare.Go();
		Active = false;
		SkippableLockout.Subtract();
		if (m_actionQueueOnCompleted) {
			m_actionQueueOnCompleted.StartActionQueue();
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
