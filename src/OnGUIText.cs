// Text drawn with the immediate-mode GUI while Visible.

using UnityEngine;

[AddComponentMenu("GUI/OnGUI Text")]
public class OnGUIText : MonoBehaviour
{
	public string m_text;
	public Rect m_rect;

	protected bool m_visible = true;

	public bool Visible
	{
		get { return m_visible; }
		set { m_visible = value; }
	}

	protected void OnGUI()
	{
		if (m_visible)
			GUI.Label(m_rect, m_text);
	}
}
