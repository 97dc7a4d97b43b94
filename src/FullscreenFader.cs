// A colour over the whole screen, faded in and out (scene changes fade through it). It makes its
// own GameObject, kept across scene loads, on first use.

using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class FullscreenFader : MonoBehaviour
{
	private static FullscreenFader s_instance;

	protected Color m_colour = Color.clear;
	protected Texture2D m_texture;

	/// <summary>
	/// True while a fade covers any of the screen.
	/// </summary>
	public static bool Visible
	{
		get { return s_instance && s_instance.m_colour.a > 0f; }
	}

	/// <summary>
	/// Covers the screen with the colour over the time, from what covers it now.
	/// </summary>
	public static Coroutine FadeOut(Color colour, float time)
	{
		Color from = colour;
		from.a = Instance.m_colour.a;
		return s_instance.StartCoroutine(s_instance.Fade(from, colour, time));
	}

	/// <summary>
	/// Uncovers the screen over the time.
	/// </summary>
	public static Coroutine FadeIn(float time)
	{
		Color to = Instance.m_colour;
		to.a = 0f;
		return s_instance.StartCoroutine(s_instance.Fade(s_instance.m_colour, to, time));
	}

	protected static FullscreenFader Instance
	{
		get
		{
			if (!s_instance)
			{
				GameObject go = new GameObject("FullscreenFader");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<FullscreenFader>();
			}
			return s_instance;
		}
	}

	protected IEnumerator Fade(Color from, Color to, float time)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			m_colour = Color.Lerp(from, to, t / time);
			yield return null;
		}
		m_colour = to;
	}

	protected void OnGUI()
	{
		if (m_colour.a <= 0f)
			return;
		if (m_texture == null)
			m_texture = new Texture2D(1, 1);
		GUI.color = m_colour;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_texture);
		GUI.color = Color.white;
	}
}
