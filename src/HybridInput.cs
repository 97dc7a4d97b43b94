// Turns the mouse or touch into OnInputDown/OnInputDrag/OnInputUp messages on the objects under it,
// offering each input to the interloper first and to the listeners after. One in each scene, run first.

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Input/Hybrid Input")]
public class HybridInput : MonoBehaviour
{
	private static IInputInterloper s_interloper;
	private static List<IInputListener> s_listeners = new List<IInputListener>();
	private static GameObject s_pressed;

	/// <summary>
	/// World position of the input in the latest frame.
	/// </summary>
	public static Vector2 LastInputPosition { get; private set; }

	/// <summary>
	/// The object under the input in the latest frame, or null.
	/// </summary>
	public static GameObject LastHovered { get; private set; }

	/// <summary>
	/// True while the button or touch is held.
	/// </summary>
	public static bool Dragging { get; private set; }

	/// <summary>
	/// Added to the input position while the input is a touch, so a finger does not hide what it drags.
	/// </summary>
	public static Vector2 TouchscreenOffset { get; set; }

	public static void RegisterInterloper(IInputInterloper interloper)
	{
		s_interloper = interloper;
	}

	public static void AddListener(IInputListener listener)
	{
		s_listeners.Add(listener);
	}

	protected void Update()
	{
		Vector3 screenPosition = Input.mousePosition;
		if (Input.touchCount > 0)
			screenPosition += (Vector3)TouchscreenOffset;

		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		GameObject hitObject = null;
		if (Physics.Raycast(ray, out hit))
			hitObject = hit.collider.gameObject;

		Vector2 position = new Vector2(ray.origin.x, ray.origin.y);
		LastInputPosition = position;
		LastHovered = hitObject;

		// Listeners that died with their scene are dropped.
		for (int i = s_listeners.Count - 1; i >= 0; --i)
		{
			Object listener = s_listeners[i] as Object;
			if ((object)listener != null && !listener)
				s_listeners.RemoveAt(i);
		}

		if (Input.GetMouseButtonDown(0))
		{
			Dragging = true;
			s_pressed = hitObject;
			if (s_interloper == null || !s_interloper.InputDown(position, hitObject))
			{
				if (hitObject)
					hitObject.SendMessage("OnInputDown", position);
				for (int i = 0; i < s_listeners.Count; ++i)
					s_listeners[i].InputDown(position, hitObject);
			}
		}
		else if (Dragging && Input.GetMouseButton(0))
		{
			if (s_interloper == null || !s_interloper.InputDrag(position, hitObject))
			{
				if (s_pressed)
					s_pressed.SendMessage("OnInputDrag", position);
				for (int i = 0; i < s_listeners.Count; ++i)
					s_listeners[i].InputDrag(position, hitObject);
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			Dragging = false;
			s_pressed = null;
			if (s_interloper == null || !s_interloper.InputUp(position, hitObject))
			{
				if (hitObject)
					hitObject.SendMessage("OnInputUp", position);
				for (int i = 0; i < s_listeners.Count; ++i)
					s_listeners[i].InputUp(position, hitObject);
			}
		}
	}
}
