/*
 * Registers with PowerManager as a user of its power while the controlling MetaState's current
 * state has its flag set in m_info. When launched, it waits for the hand to select the power, then
 * starts its action queue and uses the power.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game Building/Power Launcher")]
public class PowerLauncher : MonoBehaviour, IMetaStateControlled {
	//activity requirements
	public LinkedBool[] m_info = new LinkedBool[0];
	public Power m_power;
	
	public ActionQueue m_actionQueue;
	
	protected MetaState m_controller;
	protected bool m_registeredUser;
	
	public MetaState Controller {
		get {
			// In the editor outside play mode, the controller is looked up again on every access;
			// at runtime, only when none is cached.
			if ((Application.isEditor && !Application.isPlaying) || !m_controller) {
				m_controller = MetaState.FindController(transform);
			}
			return m_controller;
		}
		set {
			m_controller = value;
		}
	}
	
	protected void Reset() {
		m_info = new LinkedBool[0];
		SyncToMetaState();
	}
	
	//simplest messages
	public void OnMetaStateChange() {
		// m_info is indexed by the controller's state number, so it needs an entry for each state.
		// m_registeredUser keeps the launcher from being added or removed twice.
		if (m_registeredUser && !m_info[Controller.State].val) {
			PowerManager.RemoveUser(this);
			m_registeredUser = false;
			
		} else if (!m_registeredUser && m_info[Controller.State].val) {
			PowerManager.AddUser(this);
			m_registeredUser = true;
		}
	}

    public void SyncToMetaState()
    {
        if(Controller != null)
        {
            Controller.StandardSync<LinkedBool>(this, ref m_info);
        }
    }

	public void Launch() { StartCoroutine(LaunchCoroutine()); }
	protected void OnDestroy() {
		// Unregisters so that PowerManager's static list keeps no destroyed launcher.
		if (m_registeredUser) { PowerManager.RemoveUser(this); }
	}
	
	protected IEnumerator LaunchCoroutine() {
		// The action queue and the power use both wait until the selection step yielded here
		// finishes.
		yield return Hand.SelectPower(m_power);
		m_actionQueue.StartActionQueue();
		Hand.UsePower(m_power);
	}
}
