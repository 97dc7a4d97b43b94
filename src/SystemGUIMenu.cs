// A system GUI menu: the buttons signed up to it, drawn in draw order in a centred box.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("GUI/System GUI Menu")]
public class SystemGUIMenu : SystemGUIModule
{
	[SerializeField]
	protected string[] m_modes;

	[SerializeField]
	protected float m_width;

	protected List<System.Action> m_buttons = new List<System.Action>();
	protected List<int> m_drawOrders = new List<int>();

	public override string[] ActiveModes
	{
		get { return m_modes; }
	}

	/// <summary>
	/// Buttons with the same draw order keep the order they were added in.
	/// </summary>
	public void AddButton(System.Action drawButton, int drawOrder)
	{
		int i = 0;
		while (i < m_drawOrders.Count && m_drawOrders[i] <= drawOrder)
			++i;
		m_drawOrders.Insert(i, drawOrder);
		m_buttons.Insert(i, drawButton);
	}

	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		for (int i = 0; i < m_buttons.Count; ++i)
			m_buttons[i]();
		SystemGUI.EndFlexibleCenteredBox();
	}
}
