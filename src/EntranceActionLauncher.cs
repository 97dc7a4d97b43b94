/*
 * On start, walks the definitions in order and launches the action queue of the first one whose
 * trigger is true and whose preventer is false. At most one queue starts, and a matching entry
 * with no queue only logs a warning and still stops the search.
 */
using System;
using UnityEngine;

public class EntranceActionLauncher : MonoBehaviour {

	[SerializeField]
	EntranceActionLauncherDefn[] m_definitions;
	
	void Start() {
		for( int i = 0; i < m_definitions.Length; ++i ) {
			if( m_definitions[i].m_trigger.Value && !m_definitions[i].m_preventer.Value ) {
				if( m_definitions[i].m_actionQueue ) {
					m_definitions[i].m_actionQueue.StartActionQueue();
				} else {
					Debug.LogWarning("There's no AQ for EntranceActionLauncherDefn " + m_definitions[i].m_name);
				}
				
				break;
			}
		}
	}
	
	[Serializable]
	class EntranceActionLauncherDefn {
		
		[SerializeField]
		public string m_name;
		
		[SerializeField]
		public ActionQueue m_actionQueue;
		
		[SerializeField]
		public StateBool m_trigger;
		
		[SerializeField]
		public StateBool m_preventer;
	}
}
