/*
 * A hint marker that fades in on a start dot, then glides through queued dots one at a time at
 * m_speed units per second. Fade removes its sprite gradually, and Disable removes it at once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Activity/Connect the Dots/Hint effect")]
public class ConnectDotsHelper : MonoBehaviour {
	public SpriteUV m_uv;
	public float m_speed;
	public float m_fadeTime = 0.5f;
	protected List<ConnectDotsDot> m_moveQueue = new List<ConnectDotsDot>();

	public void Enable(ConnectDotsDot dot)
	{
					GetComponent<Sprite>().FadeToSpriteUV(m_uv, m_fadeTime);
					transform.position = dot.transform.position;
					// Clearing the queue stops targets left from an earlier run from pulling the
					// marker away from the new start dot.
					m_moveQueue.Clear();
	}

	public void Disable()
	{
					GetComponent<Sprite>().SetSpriteUV(null);
	}

	public void MoveTo(ConnectDotsDot dot)
	{
					m_moveQueue.Add(dot);
	}

	public void Fade()
	{
					GetComponent<Sprite>().FadeToSpriteUV(null, m_fadeTime);
	}

	protected void Update()
	{
					if (m_moveQueue.Count > 0) {
									transform.position = Vector3.MoveTowards(
											transform.position,
											m_moveQueue[0].transform.position,
											m_speed * Time.deltaTime);
									// An exact comparison works here because MoveTowards lands
									// exactly on the target once the target is within one step.
									if (transform.position == m_moveQueue[0].transform.position) {
													m_moveQueue.RemoveAt(0);
									}
					}
	}
}
