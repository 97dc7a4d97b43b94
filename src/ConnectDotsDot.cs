/*
 * A clickable dot that passes input release to its owning ConnectDotsPuzzle. On moves its whole
 * hierarchy between its default layer and its ignore layer.
 */
using UnityEngine;

[AddComponentMenu("Activity/Connect the Dots/Dot")]
public class ConnectDotsDot : MonoBehaviour {
	protected bool m_on;
	public bool On
	{
					get { return m_on; }
					set { 
									m_on = value;
									if (m_on) {
													Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
									} else {
													Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
									}
					}
	}

	public ConnectDotsPuzzle Owner { get; set; }

	protected void OnInputUp()
	{
					Owner.ConnectTo(this);
	}
}
