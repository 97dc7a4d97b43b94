// The state of a part of a scene (a puzzle, a room): kept in a StateInt when one is set (several
// MetaStates may share one), else in a field. At Start and on every change of state it tells the
// IMetaStateControlled components beneath it that it controls.
using UnityEngine;

[AddComponentMenu("Game Building/Meta State")]
public class MetaState : MonoBehaviour, IStateListener
{
	/// <summary>
	/// The states that puzzles use.
	/// </summary>
	public enum States
	{
		NotStarted,
		InProgress = 1,
		Completed = 2
	}

	/// <summary>
	/// Sets up an entry that StandardSync has just made.
	/// </summary>
	public delegate void StandardSyncMod<T>(T info);

	public string[] m_stateNames = new string[0];

	/// <summary>
	/// Optional: the state variable that holds the state.
	/// </summary>
	public StateInt m_stateVar;

	protected int m_state;

	public int State
	{
		get
		{
			return m_stateVar ? m_stateVar.Value : m_state;
		}
		set
		{
			// A state variable tells this (and every MetaState sharing it) through OnStateChange.
			if (m_stateVar)
			{
				m_stateVar.Value = value;
			}
			else if (m_state != value)
			{
				m_state = value;
				OnStateChange();
			}
		}
	}

	/// <summary>
	/// The nearest MetaState on the transform or its parents, or null.
	/// </summary>
	public static MetaState FindController(Transform trans)
	{
		for (; trans != null; trans = trans.parent)
		{
			MetaState controller = trans.GetComponent<MetaState>();
			if (controller)
				return controller;
		}
		return null;
	}

	public void StandardSync<T>(IMetaStateControlled controlled, ref T[] info) where T : new()
	{
		StandardSync<T>(controlled, ref info, null);
	}

	/// <summary>
	/// Resizes the per-state array to one entry per state name; new entries are made with new T()
	/// and given to the modifier when there is one.
	/// </summary>
	public void StandardSync<T>(IMetaStateControlled controlled, ref T[] info, StandardSyncMod<T> modifier) where T : new()
	{
		int oldLength = info == null ? 0 : info.Length;
		System.Array.Resize(ref info, m_stateNames.Length);
		for (int i = oldLength; i < info.Length; i++)
		{
			info[i] = new T();
			if (modifier != null)
				modifier(info[i]);
		}
	}

	public void OnStateChange()
	{
		foreach (IMetaStateControlled controlled in GetComponentsInChildren<IMetaStateControlled>())
		{
			if (controlled.Controller == this)
				controlled.OnMetaStateChange();
		}
	}

	protected void Start()
	{
		if (m_stateVar)
			StateManager.Subscribe(m_stateVar, this);
		OnStateChange();
	}
}
