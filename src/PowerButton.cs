/*
 * A button on the power bar. PowerManager sets UserExists every frame, which swaps the icon
 * material and particle emission. On release, the button either asks PowerManager to use the power
 * or plays a random unusable subtitle.
 */
using UnityEngine;

[AddComponentMenu("GUI/Power Button")]
public class PowerButton : MonoBehaviour {
	public Power m_power; //the power available
	
	/// <summary>
	/// Static, so one setting suppresses every power button through UpdateLayer.
	/// </summary>
	public static bool Suppressed { get; set; }
	
	protected bool m_userExists; //is there a power launcher of this type in the scene?
	public bool UserExists {
		get {
			return m_userExists;
		}
		set {
			m_userExists = value;
			// Without a renderer, only the flag is stored, and the material and particles are left
			// alone.
			if (!m_buttonRenderer) { return; }
			if (value) {
				m_buttonRenderer.material = m_power.m_usableIconMaterial;
				// Particles start only when the power is also enabled, but losing the user always
				// stops them.
				if (HasPower) {
					for (int i=0; i<m_usableParticleSystem.Length; i++) { m_usableParticleSystem[i].emit = true; }
				}
			} else {
				m_buttonRenderer.material = m_power.m_unusableIconMaterial;
				for (int i=0; i<m_usableParticleSystem.Length; i++) { m_usableParticleSystem[i].emit = false; }
			}
		}
	}
	public bool HasPower {
		get {
			// A null enabled variable counts as enabled, as in UpdateLayer.
			return m_power.m_enabledVar == null || m_power.m_enabledVar.Value;
		}
	}
	
	public Renderer m_buttonRenderer;
	public ParticleEmitter[] m_usableParticleSystem;
	
	public void OnInputUp() {
		if (UserExists) { 
			PowerManager.UsePower(m_power);
		} else if (!Subtitles.IsPlaying) {
			// Skipped while any subtitle is playing, so the lines do not overlap.
			Subtitles.PlaySubtitle(Randomx.Element(m_power.m_unusableSubtitles));
		}
		
	}
	
	public void UpdateLayer() {
		// The button takes input only when it is not suppressed, its power's enabled variable is
		// null or true, and the hand is shown.
		if (Suppressed || (m_power.m_enabledVar != null && !m_power.m_enabledVar.Value) || !Hand.Shown) {
			gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		} else {
			gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}
}
