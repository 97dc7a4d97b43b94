// The scene's challenges in order: the first one not done is current, and is handed to the arm and the hint display.
using UnityEngine;

[AddComponentMenu("Game/Challenge Graph")]
public class ChallengeGraph : MonoBehaviour, IStateListener
{
	public ChallengeNode[] m_nodes;

	protected static ChallengeGraph s_instance;
	protected static ChallengeNode s_emptyNode;

	/// <summary>
	/// The first node not done; an empty node when none is left or there is no graph.
	/// </summary>
	public static ChallengeNode GetChallenge()
	{
		if (s_instance) {
			for (int i = 0; i < s_instance.m_nodes.Length; i++) {
				if (!s_instance.m_nodes[i].Done)
					return s_instance.m_nodes[i];
			}
		}
		if (s_emptyNode == null)
			s_emptyNode = ScriptableObject.CreateInstance<ChallengeNode>();
		return s_emptyNode;
	}

	public void OnStateChange()
	{
		ChallengeNode current = GetChallenge();
		Hand.CurrentChallenge = current;
		HintDisplay.CurrentChallenge = current;
	}

	protected void Awake()
	{
		s_instance = this;
	}

	protected void Start()
	{
		for (int i = 0; i < m_nodes.Length; i++)
			StateManager.Subscribe(m_nodes[i].m_doneVar, this);
		OnStateChange();
	}
}
