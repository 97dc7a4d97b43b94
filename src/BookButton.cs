/*
 * Plays a collection effect for journal items. A temporary sprite is copied from the source
 * transform and glides and shrinks toward this button, and then the button's own animation plays.
 * Pressing the button toggles the book open or closed. A glow sprite shows only while the game GUI
 * is visible and the book is closed.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GUI/Book Button")]
public class BookButton : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by whichever instance wakes last. The static CollectJournalItem reads it, so a
    /// BookButton must have woken before any item is collected.
    /// </summary>
    protected static BookButton s_instance;

    /// <summary>
    /// Collects the journal item.
    /// </summary>
    /// <param name='trans'>
    /// The Transform to reference for translation
    /// </param>
    /// <param name='spriteUV'>
    /// The SpriteUV to reference for the graphic
    /// </param>
    /// <param name='material'>
    /// The SpriteMaterial to use for the graphic
    /// </param>
    public static Coroutine CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
    {
        AudioManager.PlaySFX(s_instance.m_journalItemAdded);
        // The flight coroutine runs on this button rather than on the collected object, so it
        // continues after the source object is gone.
        return s_instance.StartCoroutine(s_instance._CollectJournalItem(trans, spriteUV, material));
    }

    public Sprite m_newEntryGlow;

    public AudioClip m_journalItemAdded;

    /// <summary>
    /// Flight speed in world units per second, used to turn the start distance into a duration.
    /// </summary>
    public float m_attractRate;
    
    protected void Awake()
    {
        s_instance = this;
    }

    // Called by Unity
    private void OnButtonPressed()
    {
        Book.Open = !Book.Open;
    }
    
    private void Update()
    {
        if (m_newEntryGlow)
        {
            m_newEntryGlow.renderer.enabled = GameGUIManager.Visible && !Book.Open;
        }
    }

    private IEnumerator _CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
    {
        if (trans == null)
        {
            Debug.LogWarning("Can't animate acquisition without transform.");
            yield break;
        }

        // Create a bit of UI to animate
        GameObject actor = new GameObject("Journal Pickup Actor", new System.Type[] { typeof(Sprite) });
        Sprite sprite = actor.GetComponent<Sprite>();
        sprite.SpriteMaterial = material;
        sprite.SetSpriteUV(spriteUV);

        sprite.transform.position = trans.position;
        sprite.transform.localScale = trans.localScale;
        sprite.transform.eulerAngles = trans.eulerAngles;
        Vector3 startScale = actor.transform.localScale;
        Vector3 endScale = startScale * 0.25f;
        Vector3 start = actor.transform.position;
        // The actor starts 20 units lower in z than the button, and that depth gap counts toward
        // the distance.
        start.z = transform.position.z - 20.0f;
        float distance = (start - transform.position).magnitude;
        // Example: a distance of 40 with a rate of 80 gives a 0.5 second flight.
        float duration = distance / m_attractRate;

        for (float time = 0.0f; time < duration; time += Time.deltaTime)
        {
            // If the actor is destroyed elsewhere mid-flight, the loop stops early and the button
            // animation still plays.
            if (!actor)
            {
                break;
            }

            float u = time / duration;
            actor.transform.position = Vector3.Lerp(start, transform.position, Mathf.SmoothStep(0.0f, 1.0f, u));
            actor.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.SmoothStep(0.0f, 1.0f, u));

            yield return 1;
        }

        if (actor)
        {
            Destroy(actor);
        }

        // Plays this object's default animation once the actor has arrived or vanished.
        animation.Play();
    }
}
