// Sees every input before the objects do (one at a time, see HybridInput.RegisterInterloper);
// returning true consumes it.

using UnityEngine;

public interface IInputInterloper
{
	bool InputDown(Vector2 inputPosition, GameObject hitObject);
	bool InputDrag(Vector2 inputPosition, GameObject hitObject);
	bool InputUp(Vector2 inputPosition, GameObject hitObject);
}
