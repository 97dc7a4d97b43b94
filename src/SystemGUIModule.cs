// A part of the system GUI, drawn by SystemGUI while the top state is one of its modes.
using UnityEngine;

public abstract class SystemGUIModule : MonoBehaviour
{
	public abstract string[] ActiveModes
	{
		get;
	}

	public abstract void DrawGUI();

	protected void OnEnable()
	{
		SystemGUI.AddModule(this);
	}

	protected void OnDisable()
	{
		SystemGUI.RemoveModule(this);
	}
}
