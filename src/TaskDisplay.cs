/*
 * Each frame reads the current challenge task, or an empty string while the game GUI is hidden.
 * When that text changes, a coroutine swaps it in and fades the material from clear up to the
 * colour captured in Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the player what they need to do.
/// </summary>
[AddComponentMenu("GUI/Task Display")]
public class TaskDisplay : GameGUIItem
{
	public TextMesh m_text;
	public float m_fadeTime;
	public Animation m_animation;
	protected bool m_fadingOut;
	protected string m_newText;
	protected Color m_colour;

	protected void Start()
	{
		m_colour = GetComponent<Renderer>().material.color;
	}
	
	protected override void Update()
	{
		string text =  GameGUIManager.Visible ? ChallengeGraph.GetChallenge().Task : string.Empty;

		// m_newText is set before the coroutine starts, so each fade can tell whether it is still
		// current.
		if (text != m_newText)
        {
			m_newText = text;
			StartCoroutine(FadeToText(text));

		}
	}
	
	protected IEnumerator FadeToText(string text)
	{
		if (m_fadingOut)
		{
			yield break;
		}
		Color downColour = Color.clear;
		Color upColour = m_colour;
		
		if(m_animation != null && text != string.Empty)
		{
			Debug.Log("playing!");
			m_animation.Play();
		}
		
		m_text.text = m_newText;

        for (float t = 0; t < m_fadeTime; t += Time.deltaTime)
        {
            // A newer text has arrived. Leaving lets the newer coroutine take over the colour.
            if (text != m_newText)
            {
                yield break;
            }
            GetComponent<Renderer>().material.color = Color.Lerp(downColour, upColour, t / m_fadeTime);
            yield return null;
		}
		GetComponent<Renderer>().material.color = m_colour;
	}
	
}
