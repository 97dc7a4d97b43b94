/*
 * Starts each listed animation in array order, m_interLaunchDelay seconds apart, when
 * StaggeredPlay is called. Each call starts its own coroutine, so overlapping calls run
 * independent sequences.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Miscellaneous/Animation Utils/Staggered Animation Play")]
public class StaggeredAnimationPlay : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// Public vars
	//-------------------------------------------------------------------------
	
	public Animation[] m_animations;

	public float m_interLaunchDelay;
	
	//-------------------------------------------------------------------------
	// Public methods
	//-------------------------------------------------------------------------
	public void StaggeredPlay()
	{
		StartCoroutine(StaggeredPlayCoroutine());
	}
	
	//-------------------------------------------------------------------------
	protected IEnumerator StaggeredPlayCoroutine()
	{
		int i = 0;
		while(i < m_animations.Length)
		{
			m_animations[i].Play();
			// The wait also follows the last animation, so the coroutine ends one delay after the
			// final Play.
			yield return new WaitForSeconds(m_interLaunchDelay);
			++i;
		}
	}
	
}
