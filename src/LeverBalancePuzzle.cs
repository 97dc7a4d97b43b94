/*
 * Scrubs a lever animation to show a weighted sum of the masses on the hooks plus two vessels.
 * NetBalance adds each hook's mass times its multiplier, and adds each vessel's mass scaled by its
 * fill amount when its state bool is set. Update eases the displayed animation time toward the
 * time mapped from that sum. Completion needs a balance of exactly zero with both vessels filled.
 */
using System;
using UnityEngine;

public class LeverBalancePuzzle : Puzzle
{
	[SerializeField] PopupMessage m_unreadyPopup;
	[SerializeField] float m_leverRangeMin = 0;
	[SerializeField] float m_leverRangeMax = 0;
	[SerializeField] new Animation m_animation;
	[SerializeField] AnimationClip m_readyClip;
	[SerializeField] AnimationClip m_unreadyClip;
	[SerializeField] StateBool m_leftVesselStateBool;
	[SerializeField] float m_leftVesselMass;
	[SerializeField] StateBool m_rightVesselStateBool;
	[SerializeField] float m_rightVesselMass;
	[SerializeField] AudioClip[] m_massMoveSFX;

	[SerializeField] float m_changeRate = 0.9f;
	[SerializeField] float m_maxChange = 1.0f;      // This is the maximum distance the scale will move per frame.  (Stops it sliding too wildly.)
    [SerializeField] float m_leftVesselFillAmount = 1.0f;
    [SerializeField] float m_rightVesselFillAmount = 1.0f;
    private LeverBalanceMass[] m_masses;
	private LeverBalanceHook[] m_hooks;
	private bool m_complete;
	private float m_displayedBalance;


	[Serializable]
	class MassAdditions
	{
		[SerializeField]
		public StateBool m_requiredStateBool;
		[SerializeField]
		public float m_massToAdd;
	}

	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && GetComponent<MetaState>().State == (int)MetaState.States.InProgress;
		}
	}

	public LeverBalanceHook ClosestHook(Vector3 position)
	{
		float d = float.PositiveInfinity;
		LeverBalanceHook ret = null;
		for (int i = 0; i < m_hooks.Length; ++i)
		{
			// Compares squared distances; returns null only when there are no hooks.
			float d2 = (m_hooks[i].transform.position - position).sqrMagnitude;
			if (d2 < d)
			{
				d = d2;
				ret = m_hooks[i];
			}
		}
		return ret;
	}

	public void CheckCompleted()
	{
		if (NetBalance == 0 && BothVesselsFilled)
		{
			m_complete = true;
			StartCoroutine(OnCompleted());
		}
	}

	public bool Complete
	{
		get
		{
			return m_complete;
		}
	}

	public override void OnHelpRequest()
	{
		if (BothVesselsFilled)
			PopupMessageDisplay.ShowMessage(m_helpPopup, null);
		else
			PopupMessageDisplay.ShowMessage(m_unreadyPopup, null);
	}

	public void ClinkSFX()
	{
		AudioManager.PlaySFX(m_massMoveSFX);
	}

	private float DisplayedAnimTime
	{
		get
		{
			return m_displayedBalance;
		}
		set
		{
			// Picks the ready or unready clip each time, clamps the time to its length, then
			// plays, samples and stops so the pose shows without the clip running on.
			m_animation.clip = BothVesselsFilled ? m_readyClip : m_unreadyClip;
			m_displayedBalance = Mathf.Clamp(value, 0, m_animation.clip.length);
			m_animation.Play();
			m_animation[m_animation.clip.name].time = m_displayedBalance;
			m_animation.Sample();
			m_animation.Stop();
		}
	}

	private float NetBalance
	{
		get
		{
			float ret = 0;
			for (int i = 0; i < m_hooks.Length; ++i)
			{
				ret += m_hooks[i].Mass.Mass * m_hooks[i].Multiplier;
			}

			ret += (m_leftVesselStateBool.Value) ? m_leftVesselMass * m_leftVesselFillAmount : 0.0f;
			ret += (m_rightVesselStateBool.Value) ? m_rightVesselMass * m_rightVesselFillAmount : 0.0f;

			return ret;
		}
	}

	bool BothVesselsFilled
	{
		get
		{
			return m_leftVesselStateBool.Value && m_rightVesselStateBool.Value;
		}
	}

	float GetAnimationTimeFromBalance(float balance)
	{
		// Maps the balance through the lever range without clamping; e.g. range -10..10 with
		// balance 0 gives half the clip length, and values outside the range are clamped later by
		// the setter.
		float proportion = Mathfx.ClamplessInverseLerp(m_leverRangeMin, m_leverRangeMax, balance);
		return Mathfx.ClamplessLerp(0f, m_animation.clip.length, proportion);
	}

	protected override void Start()
	{
		base.Start();
		// Hooks and masses must already be children of this object, because they are gathered only
		// here.
		m_hooks = GetComponentsInChildren<LeverBalanceHook>();
		m_masses = GetComponentsInChildren<LeverBalanceMass>();

		for (int i = 0; i < m_masses.Length; ++i)
			m_masses[i].Owner = this;

		DisplayedAnimTime = GetAnimationTimeFromBalance(NetBalance);
	}

	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
				Active = true;
		}
		else
			Active = false;
		base.Update();

		float t = GetAnimationTimeFromBalance(NetBalance);
		// Closes a fraction 1 - changeRate^dt of the gap each frame, capped at m_maxChange; with
		// 0.9 and dt 0.1 that is about 1% of the gap.
		DisplayedAnimTime += Mathf.Clamp((t - DisplayedAnimTime) * (1f - Mathf.Pow(m_changeRate, Time.deltaTime)), -m_maxChange, m_maxChange);
	}
}
