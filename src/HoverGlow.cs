// A glow whose renderer shows while it may glow and the pointer is over its object.

using UnityEngine;

[AddComponentMenu("GUI/Hover Glow")]
public class HoverGlow : MonoBehaviour
{
	public bool CanGlow { get; set; }

	protected void Update()
	{
		renderer.enabled = CanGlow && HybridInput.LastHovered == gameObject;
	}
}
