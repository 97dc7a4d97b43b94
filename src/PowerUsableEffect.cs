/*
 * Turns the listed particle emitters on only while PowerManager reports any power usable and
 * SkippableLockout is inactive. The same recompute runs at Start and on every power or lockout
 * change, and OnDestroy unsubscribes from both.
 */
using UnityEngine;

public class PowerUsableEffect : MonoBehaviour, ILockoutWatcher {
	
	[SerializeField]
	protected ParticleEmitter[] m_emitters;
	
	public void OnLockoutEnable() {
		OnPowerUsableChanged();
	}
	
	public void OnLockoutDisable() {
		OnPowerUsableChanged();
	}
	
	protected void Start() {
		PowerManager.PowerUsableChanged += OnPowerUsableChanged;
		SkippableLockout.RegisterWatcher(this);
		OnPowerUsableChanged();
	}

	protected void OnDestroy() {
		PowerManager.PowerUsableChanged -= OnPowerUsableChanged;
		SkippableLockout.DeregisterWatcher(this);
	}
	
	protected void OnPowerUsableChanged() {
		foreach(var emitter in m_emitters)
			emitter.emit = PowerManager.AnyPowerUsable && !SkippableLockout.Active;
	}
	
}
