using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Display Strip")]
[RequireComponent(typeof(UVScroller))]
public class LinearComboDial : MonoBehaviour
{
	public int m_symbolCount;
	public int m_symbol;
	public int m_goalSymbol;
	public bool m_horizontalStrip;
	public float m_randomizeTime = 1.6f;
	public float m_incrementTime = 0.2f;

	protected UVScroller m_scroller;
	protected float m_symbolDistance;

	public void Move(int amount)
	{
		StartCoroutine(Animate(amount * m_symbolDistance, m_incrementTime));
	}

	public void Randomize()
	{
		// Spin at least twice, but not more than thrice, before stopping.  It stops when we do because that's when Animate's done.
		StartCoroutine(Animate(Random.Range(m_symbolCount*2, m_symbolCount*3) * m_symbolDistance, m_randomizeTime));
	}

	protected void Start()
	{
		m_scroller = GetComponent<UVScroller>();
		// An offset of 1.0 is one full strip. For example, 8 symbols gives 0.125 per symbol.
		m_symbolDistance = 1.0f / m_symbolCount;

		if (m_horizontalStrip)
			m_scroller.BgOffset = new Vector2(m_symbol * m_symbolDistance, 0f);
		else
			m_scroller.BgOffset = new Vector2(0f, m_symbol * m_symbolDistance);
	}

	protected void SnapToNearestSymbol()
	{
		// After spins the offset can pass 1 or go negative, and % keeps the sign. For example,
		// with 8 symbols an offset of -0.25 gives -2, which becomes 6.
		int symbol = Mathf.RoundToInt((m_horizontalStrip ? m_scroller.BgOffset.x : m_scroller.BgOffset.y) * m_symbolCount) % m_symbolCount;
		if (symbol < 0)
			symbol += m_symbolCount;

		m_symbol = symbol;
		if (m_horizontalStrip)
			m_scroller.BgOffset = new Vector2(m_symbol * m_symbolDistance, 0f);
		else
			m_scroller.BgOffset = new Vector2(0f, m_symbol * m_symbolDistance);
	}

	// Everyone else sucks so I'm throwing my own in.
	//
	//   ^   with t|d both positive and equal
	//  /      t| with d both being the totals
	// /___
	//   d
	//
	// That has a linear approach, velocity-wise, and I figured it made sense.
	protected float VLerp(float distance, float totalTime, float currentTime)
	{
		// Peak speed is twice the average, so the triangle's area equals the distance. For
		// example, distance 1 over 2 s peaks at 1 per second at t = 1.
		float velocity = (2.0f * distance / totalTime);

		if (currentTime < totalTime / 2.0f)
			return velocity * Mathf.InverseLerp(0.0f, totalTime / 2.0f, currentTime);
		else
			return velocity * (1.0f - Mathf.InverseLerp(totalTime / 2.0f, totalTime, currentTime));
	}

	// Completely hijacks the class while it's functioning.  Sues for peace at the end
	protected IEnumerator Animate(float distance, float time)
	{
		// Each Animate call adds its own lockout and releases it only at the end.
		SkippableLockout.Add();

		float startTime = Time.time;
		float endTime = startTime + time;
		float bgStart = (m_horizontalStrip) ? m_scroller.BgOffset.x : m_scroller.BgOffset.y;
		do
		{
			// Yields before the check, so at least one frame passes even when time is zero.
			yield return 1;

			if (m_horizontalStrip)
				m_scroller.m_bgScrollRate.x = VLerp(distance, time, Time.time - startTime);
			else
				m_scroller.m_bgScrollRate.y = VLerp(distance, time, Time.time - startTime);
		} while (Time.time < endTime);
		m_scroller.m_bgScrollRate = new Vector2(0, 0);

		// Sets the exact end offset, because the per-frame scroll rate doesn't land precisely.
		if (m_horizontalStrip)
			m_scroller.BgOffset = new Vector2(bgStart + distance, 0f);
		else
			m_scroller.BgOffset = new Vector2(0f, bgStart + distance);

		SnapToNearestSymbol();

		SkippableLockout.Subtract();
	}
}
