// Follows the input, keeping its offset and its z, from the OnInputDown that reaches it until the
// release, then sends OnDragEnded to its own GameObject.

using UnityEngine;

[AddComponentMenu("Input/Draggable")]
public class Draggable : MonoBehaviour
{
	protected bool m_dragging;
	protected Vector2 m_offset;

	public void OnInputDown(Vector2 position)
	{
		m_dragging = true;
		m_offset = new Vector2(transform.position.x - position.x, transform.position.y - position.y);
	}

	protected void Update()
	{
		if (!m_dragging)
			return;

		if (HybridInput.Dragging)
		{
			Vector2 target = HybridInput.LastInputPosition + m_offset;
			transform.position = new Vector3(target.x, target.y, transform.position.z);
		}
		else
		{
			m_dragging = false;
			SendMessage("OnDragEnded");
		}
	}
}
