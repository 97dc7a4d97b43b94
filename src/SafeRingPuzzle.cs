/*
 * Keeps one static instance that the rings reach through CheckComplete and ShutOffRing.
 * CheckComplete passes each light through the rings from index 0 up and stops at the first ring
 * that blocks it. The puzzle completes only when every light passes every ring.
 */
using System;
using UnityEngine;

[AddComponentMenu("Activity/Safe Rings/Puzzle")]
public class SafeRingPuzzle : Puzzle
{
	public int[] LightPositions;
	public SafeRing[] Rings;

	protected static SafeRingPuzzle s_CInstance;

	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && GetComponent<MetaState>().State == (int)MetaState.States.InProgress;
		}
	}

	void Awake()
	{
		if (s_CInstance != null)
		{
			Debug.LogWarning("An instance of SafeRingPuzzle already exists");
		}
		else
		{
			s_CInstance = this;
			for (int i = 0; i < Rings.Length; ++i)
			{
				Rings[i].Index = i;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		// Clears every ring's lights before the first check, so only paths that pass right now are
		// lit.
		ShutOffRing(0);
		CheckComplete();
	}

	public static void CheckComplete()
	{
		if (s_CInstance == null)
		{
			Debug.LogWarning("No instance of SafeRingPuzzle exists");
			return;
		}

		if (!s_CInstance.CanBeActive)
			return;

		bool l_bComplete = true;
		for (int i = 0; i < s_CInstance.LightPositions.Length; ++i)
		{
			for (int j = 0; j < s_CInstance.Rings.Length; ++j)
			{
				// Breaking here leaves the later rings unlit for this light, since ShutOffRing
				// already cleared them.
				if (!s_CInstance.Rings[j].TryLight(i, s_CInstance.LightPositions[i]))
				{
					l_bComplete = false;
					break;
				}
			}
		}
		if (l_bComplete)
			s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
	}

	public static void ShutOffRing(int a_nRingIndex)
	{
		if (s_CInstance == null)
		{
			Debug.LogWarning("No instance of SafeRingPuzzle exists");
			return;
		}

		for (int i = a_nRingIndex; i < s_CInstance.Rings.Length; ++i)
		{
			s_CInstance.Rings[i].ShutOff();
		}
	}

	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
				Active = true;
		}
		else
		{
			Active = false;
		}

		base.Update();
	}
}
