// Hears every input after the object under it has had its message (see HybridInput.AddListener).

using UnityEngine;

public interface IInputListener
{
	void InputDown(Vector2 inputPosition, GameObject hitObject);
	void InputDrag(Vector2 inputPosition, GameObject hitObject);
	void InputUp(Vector2 inputPosition, GameObject hitObject);
}
