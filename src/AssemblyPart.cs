using UnityEngine;
using System;

[AddComponentMenu("Activity/Assembly/Part")]
public class AssemblyPart : MonoBehaviour, IStateListener {
	/// <summary>
	/// Later states take priority when several meet their requirements.
	/// </summary>
	public PartState[] m_states; //sorted from first (least important) to last (most important)
	
	public bool m_canLift; //true if the item can be dragged, false if it is furniture that only provides inputs
	
	public Vector2 m_dragOffset; //position to place part during drag relative to mouse/touch position
	public Vector2 m_touchscreenDragOffset; //like m_dragOffset but applied when in touchscreen mode
	
	public AssemblyPuzzle ParentPuzzle { get; set; }
	
	protected Vector3 m_restPosition;
	protected bool m_started;
	
	public void OnStateChange() { //when triggered by state subscriptions
		// Scans from the last state down, so the most important state that is met wins.
		for (int i=m_states.Length - 1; i>=0; i--) {
			if (m_states[i].RequirementsMet()) {
				if (Appearance.CrossfadeTime <= 0)
					GetComponent<Sprite>().SetSpriteUV(m_states[i].m_appearance);
				else
					GetComponent<Sprite>().FadeToSpriteUV(m_states[i].m_appearance, Appearance.CrossfadeTime);
				if (m_states[i].m_disabled) { Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject)); }
				else { Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject)); }
				break;
			}
		}
		// A part with no states always takes input.
		if (m_states.Length == 0) { Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject)); }
	}
	
	public void Drop() { //for when the activity is abandoned
		// Returns to the position recorded in Start.
		transform.position = m_restPosition;
		OnStateChange();
	}
	
	protected void Start() {
		m_restPosition = transform.position;
		foreach (PartState state in m_states) {
			foreach (StateBool requirement in state.m_requirements) {
				StateManager.Subscribe(requirement, this);
			}
		}
		OnStateChange();
		m_started = true;
	}
	
	protected void OnEnable() {
		// Start makes the first subscriptions; a part enabled again after OnDisable subscribes
		// anew and takes up the states it missed.
		if (!m_started) { return; }
		foreach (PartState state in m_states) {
			foreach (StateBool requirement in state.m_requirements) {
				StateManager.Subscribe(requirement, this);
			}
		}
		OnStateChange();
	}
	
	protected void OnDisable() {
		foreach (PartState state in m_states) {
			foreach (StateBool requirement in state.m_requirements) {
				StateManager.Unsubscribe(requirement, this);
			}
		}
	}
	
	protected void OnInputDown() {
		// A liftable part is picked up on press, and other parts react on release.
		if (m_canLift) { ParentPuzzle.OnUse(this); }
	}
	
	protected void OnInputUp() {
		// A liftable part also reacts on release when something is held, so dropping one part onto
		// another triggers the combination.
		if (!m_canLift || ParentPuzzle.Held) { ParentPuzzle.OnUse(this); }
	}
}

[Serializable]
public class PartState {
	public string m_stateName;
	public StateBool[] m_requirements;
	public bool m_disabled; //whether the part ignores input while in this state
	public SpriteUV m_appearance;
	
	public bool RequirementsMet() {
		// Empty requirements count as met.
		return Array.TrueForAll(m_requirements, sb => sb.Value);
	}
}
