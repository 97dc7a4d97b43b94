// A scrollbar in the scene: dragging its thumb along the track sets Value, 0 at the top to 1 at the bottom.
using UnityEngine;

[AddComponentMenu("GUI/Scrollbar")]
public class Scrollbar : MonoBehaviour
{
	/// <summary>
	/// The handle that slides along the track.
	/// </summary>
	public Transform m_thumb;

	/// <summary>
	/// Length of the track in world units, centred on this object.
	/// </summary>
	public float m_trackLength;

	protected float m_value;

	public float Value
	{
		get { return m_value; }
	}

	// Called by HybridInput on the object pressed.
	protected void OnInputDown(Vector2 position)
	{
		MoveTo(position);
	}

	// Called by HybridInput each frame the press is held.
	protected void OnInputDrag(Vector2 position)
	{
		MoveTo(position);
	}

	protected void MoveTo(Vector2 position)
	{
		float top = transform.position.y + m_trackLength / 2f;
		m_value = Mathf.Clamp01((top - position.y) / m_trackLength);
		Vector3 thumb = m_thumb.position;
		thumb.y = top - m_value * m_trackLength;
		m_thumb.position = thumb;
	}
}
