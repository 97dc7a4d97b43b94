using UnityEngine;

[AddComponentMenu("Activity/Assembly/Puzzle")]
public class AssemblyPuzzle : Puzzle {
	public float m_dragZ = -900; //z distance in front of camera during dragging. must be in front of everything!

	public AssemblyReaction[] m_reactions;
	public AssemblyPart[] m_parts; //all the draggable bits in the puzzle, add when inserting
	protected AssemblyPart m_held; //usually null
	public AssemblyPart Held { get { return m_held; }
		set { m_held = value; }
	}
	
	public override bool CanBeActive {
		// Active only while the puzzle is in progress.
		get { return base.CanBeActive && GetComponent<MetaState>().State == (int)MetaState.States.InProgress; }
	}
	
	public void OnUse(AssemblyPart part) {
		bool fail = true;
		foreach (AssemblyReaction reaction in m_reactions) { //do queued effects
			// Only the first matching reaction that can run is done.
			if (reaction.Doable && reaction.CheckParts(part, m_held)) { 
				fail = false;
				reaction.Do();
				if (m_held) {
					m_held.Drop();
					m_held = null;
				}
				break;
			}
		}
		if (fail) { //didn't do anything
			if (m_held) {
				// A failed combination hints, then returns the held part.
				GiveHint(m_held, part);
				m_held.Drop();
				m_held = null;
			} else {
				m_held = part;
				HybridInput.TouchscreenOffset = part.m_touchscreenDragOffset;
				// The held part ignores raycasts so the release lands on the part underneath.
				Layer.SetLayerRecursive(m_held.gameObject, Layer.GetIgnore(m_held.gameObject));
			}
		} else if (System.Array.TrueForAll(m_reactions, reaction => reaction.m_effect.Value)) { //did do everything
			StartCoroutine(OnCompleted());
		}
	}
	
	public override bool HelpAvailable {
		get { return true; }
	}
	
	public override void OnHelpRequest() {
		if (!Subtitles.IsPlaying) { GiveHint(); }
	}
	
	public override void Skip() {
		foreach (AssemblyReaction reaction in m_reactions) {
			reaction.m_effect.Value = true;
		}
		StartCoroutine(OnCompleted());
	}
	
	protected override void Start() {
		foreach (AssemblyPart part in m_parts) { part.ParentPuzzle = this; }
		if (System.Array.Exists(m_reactions, reaction => !reaction.m_effect.Value)) { Active = true; }
		base.Start();
	}
	
	protected override void Update() {
		base.Update();
		if (CanBeActive) {
			if (!Active) { Active = true; }
		} else {
			Active = false;
		}
		// Releasing onto nothing drops the part and gives a hint about it.
		if (!HybridInput.Dragging && m_held) {
			GiveHint(m_held);
			m_held.Drop();
			m_held = null;
		} else if (m_held) {
			m_held.transform.position = new Vector3(HybridInput.LastInputPosition.x + m_held.m_dragOffset.x, HybridInput.LastInputPosition.y + m_held.m_dragOffset.y, m_dragZ);
		}
	}
	
	/// <summary>
	/// Hints first for reactions involving the given parts, then any that can run; no hint if none
	/// can.
	/// </summary>
	protected void GiveHint(params AssemblyPart[] priority) { //prioritises assembly reactions that either part is involved in
		for (int i=0; i<priority.Length; i++) {
			for (int r=0; r<m_reactions.Length; r++) {
				if (m_reactions[r].RelevantTo(priority[i]) && m_reactions[r].IsSensibleHint) { Subtitles.PlaySubtitle(m_reactions[r].m_hint); return; }
			}
		}
		for (int r=0; r<m_reactions.Length; r++) {
			if (m_reactions[r].IsSensibleHint) { Subtitles.PlaySubtitle(m_reactions[r].m_hint); return; }
		}
	}
	
	[ContextMenu("AutoName All")]
	protected void AutoName() {
		for (int i=0; i<m_reactions.Length; i++) {
			AssemblyReaction reaction = m_reactions[i];
			reaction.AutoName();
		}
	}
}

[System.Serializable]
public class AssemblyReaction {
	public string name;
	
	public AssemblyPart m_activatedPart, m_heldPart;
	public bool m_orViceVersa; //set this to true if the thing can happen with the parts in either order
	public StateBool[] m_requirements;
	public StateBool m_effect; //the state that is triggered upon completing the reaction
	public AudioClip m_sfx;
	public ActionQueue m_actionLaunch;
	public SubtitledAudio m_hint;
	
	public bool IsSensibleHint {
		get { return Doable && m_hint != null; }
	}
	public bool RelevantTo(AssemblyPart part) {
		return m_activatedPart == part || m_heldPart == part;
	}
	
	public bool Doable {
		get {
			return !m_effect.Value && System.Array.TrueForAll(m_requirements, x => x.Value);
		}
	}
	public bool CheckParts(AssemblyPart active, AssemblyPart held) {
		// Held may be null, matching reactions that need only a click.
		return ((m_activatedPart == active && m_heldPart == held) || 
			(m_orViceVersa && m_activatedPart == held && m_heldPart == active));
	}
	
	public void AutoName() {
		if (m_effect != null) {
			int lastSpace = m_effect.name.LastIndexOf(" ");
			// Keeps the last word of the effect's name, including its leading space.
			name = m_effect.name.Substring(lastSpace < 0 ? 0 : lastSpace);
		} else {
			name = string.Empty;
		}
	}
	public void Do() {
		m_effect.Value = true; //could do some messaging to allow other objects to do stuff on private variable changes
		if (m_actionLaunch) { m_actionLaunch.StartActionQueue(); }
		if (m_sfx) { AudioManager.PlaySFX(m_sfx); }
	}
}
