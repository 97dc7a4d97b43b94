// The system GUI: a stack of menu states; in OnGUI it draws the modules whose modes hold the top state.
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("GUI/System GUI")]
public class SystemGUI : MonoBehaviour
{
	/// <summary>
	/// The GUI is laid out for this screen size and scaled to the real one.
	/// </summary>
	public const float kWidth = 1024f;
	public const float kHeight = 768f;

	protected static List<string> s_stateStack = new List<string>();
	protected static List<SystemGUIModule> s_modules = new List<SystemGUIModule>();

	[SerializeField]
	protected GUISkin m_guiSkin;

	/// <summary>
	/// Raised when the player leaves the game for the title screen.
	/// </summary>
	public static event System.Action OnExitToTitleCleanup;

	/// <summary>
	/// While true, the modules are drawn but nothing in them can be clicked.
	/// </summary>
	public static bool LockGUI
	{
		get;
		set;
	}

	public static bool IsOpen
	{
		get { return s_stateStack.Count > 0; }
	}

	public static void PushState(string state)
	{
		s_stateStack.Add(state);
	}

	public static void PopState()
	{
		s_stateStack.RemoveAt(s_stateStack.Count - 1);
	}

	public static void SetStateStack(params string[] states)
	{
		s_stateStack.Clear();
		s_stateStack.AddRange(states);
	}

	public static void AddModule(SystemGUIModule module)
	{
		s_modules.Add(module);
	}

	public static void RemoveModule(SystemGUIModule module)
	{
		s_modules.Remove(module);
	}

	/// <summary>
	/// Scales the 1024x768 GUI to the screen.
	/// </summary>
	public static Matrix4x4 AdjustedMatrix
	{
		get { return Matrix4x4.Scale(new Vector3(Screen.width / kWidth, Screen.height / kHeight, 1f)); }
	}

	/// <summary>
	/// The GUI matrix for drawing on an object: the GUI origin sits on the object's screen point and
	/// follows its scale.
	/// </summary>
	public static Matrix4x4 LocalAdjustedMatrix(Transform t)
	{
		return AdjustedMatrix * Matrix4x4.TRS(GUIPoint(t), Quaternion.identity, new Vector3(t.localScale.x, t.localScale.y, 1f));
	}

	/// <summary>
	/// The whole screen, in the GUI space of LocalAdjustedMatrix.
	/// </summary>
	public static Rect GroupRect(Transform t)
	{
		Vector3 point = GUIPoint(t);
		return new Rect(-point.x / t.localScale.x, -point.y / t.localScale.y, kWidth / t.localScale.x, kHeight / t.localScale.y);
	}

	/// <summary>
	/// A rect given around the object's centre, moved into the group that GroupRect opens.
	/// </summary>
	public static Rect AdjustedRect(Transform t, Rect rect)
	{
		Rect group = GroupRect(t);
		return new Rect(rect.x - group.x, rect.y - group.y, rect.width, rect.height);
	}

	/// <summary>
	/// Opens a centred column of the given width, vertically centred by flexible space.
	/// </summary>
	public static void StartFlexibleCenteredBox(float width)
	{
		GUILayout.BeginArea(new Rect((kWidth - width) / 2f, 0f, width, kHeight));
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
	}

	public static void EndFlexibleCenteredBox()
	{
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}

	/// <summary>
	/// The GUI point of an object under the game's camera: one unit a pixel, the world origin at the
	/// screen centre, y down.
	/// </summary>
	protected static Vector3 GUIPoint(Transform t)
	{
		return new Vector3(kWidth / 2f + t.position.x, kHeight / 2f - t.position.y, 0f);
	}

	protected void OnGUI()
	{
		if (!IsOpen)
			return;

		string state = s_stateStack[s_stateStack.Count - 1];
		GUI.skin = m_guiSkin;
		GUI.matrix = AdjustedMatrix;
		GUI.enabled = !LockGUI;
		// A copy: a button may load a scene, which disables modules.
		foreach (SystemGUIModule module in s_modules.ToArray())
		{
			if (System.Array.IndexOf(module.ActiveModes, state) >= 0)
				module.DrawGUI();
		}
		GUI.enabled = true;
	}
}
