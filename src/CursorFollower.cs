// The selected inventory item's icon, kept at the pointer.
using UnityEngine;

/// <summary>
/// RequireComponent guarantees the Sprite that SetSpriteUV fetches with GetComponent.
/// </summary>
[AddComponentMenu("GUI/Inventory/Cursor Follower")]
[RequireComponent(typeof(Sprite))]
public class CursorFollower : MonoBehaviour
{
	public void SetSpriteUV(SpriteUV uv)
	{
		GetComponent<Sprite>().SetSpriteUV(uv);
	}

	public void UpdatePosition()
	{
		// Takes x and y from the latest input position but keeps its own z.
		transform.position = new Vector3(HybridInput.LastInputPosition.x, HybridInput.LastInputPosition.y, transform.position.z);
	}

	protected void Update()
	{
		UpdatePosition();
	}
}
