using UnityEngine;
using System.Collections;

/// <summary>
/// Steps through the injected SpriteUVs when the sprite this script is put on is clicked on.
/// </summary>
[RequireComponent(typeof(Sprite))]
public class GalleryImage : MonoBehaviour 
{
	/// <summary>
	/// The SpriteUVs to display in sequence on button click.
	/// </summary>
	[SerializeField]
	protected SpriteUV[] m_images;

	/// <summary>
	/// The amount of time it takes to transition from one image to the next.
	/// </summary>
	[SerializeField]
	protected float m_transitionTime;

	/// <summary>
	/// Referenced sprite.
	/// </summary>
	protected Sprite m_sprite;

	/// <summary>
	/// Which image is current.
	/// </summary>
	protected int m_current;

	protected void Start()
	{
		m_sprite = GetComponent<Sprite>();
		// An empty array leaves the sprite unset. Clicking would then divide by zero in the
		// modulo.
		if (m_images.Length == 0)
		{
			Debug.LogError("Gallery Image needs array of SpriteUVs.", this);
			return;
		}

		m_sprite.SetSpriteUV(m_images[0]);
	}

	protected void OnInputDown()
	{
		StartCoroutine(Transition());
	}

	protected IEnumerator Transition()
	{
		// Holds skippable actions off during the fade. Each Add is matched by the Subtract after
		// the fade.
		SkippableLockout.Add();

		// Wraps to the first image after the last one. For example, with 3 images the order is 0,
		// 1, 2, 0.
		m_current = (m_current + 1) % m_images.Length;
		yield return m_sprite.FadeToSpriteUV(m_images[m_current], m_transitionTime);

		SkippableLockout.Subtract();
	}
}
