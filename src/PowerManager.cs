//handles power activations of all types and updates the power bar display to show which powers can be used
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
public class PowerManager : MonoBehaviour {
	public delegate void PowerUsableChangedHandler();
	public static event PowerUsableChangedHandler PowerUsableChanged;
	
	protected static Power m_currentPower;
	protected static PowerManager m_instance;
	
	protected bool m_lastClickInterloped = false; //prevents double input on same frame
	
	public PowerButton[] m_powerButtons;
	
	protected static List<PowerLauncher> m_registeredUsers = new List<PowerLauncher>();
	
	protected static bool m_anyPowerUsable;
	public static bool AnyPowerUsable {
		get { return m_anyPowerUsable; }
		protected set {
			if (m_anyPowerUsable == value) { return; }
			m_anyPowerUsable = value;
			// Fires only when the value actually changes, not on every Update.
			if (PowerUsableChanged != null) { PowerUsableChanged(); }
		}
	}
	
	public static void AddUser(PowerLauncher user) {
		m_registeredUsers.Add(user);
	}
	
	public static void RemoveUser(PowerLauncher user) {
		m_registeredUsers.Remove(user);
	}

	public static void UsePower(Power power) {
		// Only the first launcher that matches and is on an input layer is launched, as in Update.
		foreach (PowerLauncher launcher in m_registeredUsers) {
			if (launcher.m_power == power && Layer.IsInputLayer(launcher.gameObject)) {
				launcher.Launch();
				break;
			}
		}
	}

	protected void Awake() {
		if (m_instance == null) {
			m_instance = this;
		} else {
			Debug.LogError("Power manager instance already exists", gameObject);
		}
	}
	
	protected void Update() {
		bool anyPowerUsable = false;
		// Reads buttons from m_instance, so a second manager drives the first one's buttons.
		foreach (PowerButton pb in m_instance.m_powerButtons) {
			// A launcher counts only while its object is on an input layer.
			pb.UserExists = m_registeredUsers.Exists(launcher => launcher.m_power == pb.m_power && Layer.IsInputLayer(launcher.gameObject));
			if (pb.UserExists && pb.HasPower) { anyPowerUsable = true; }
		}
		AnyPowerUsable = anyPowerUsable;
	}
}
