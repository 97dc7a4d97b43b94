/*
 * Plays an ambient clip through the audio manager while m_info is true for the controller's
 * current meta state and the object is on an input layer. It keeps at most one outstanding
 * request, created by Play. That request is cancelled when the state turns it off, when zoom-up
 * finishes closing, or on destroy. Zoom-up opening starts it again when it should be playing.
 */
using UnityEngine;

/// \ingroup GameBuilding
[AddComponentMenu("Game Building/Varying Ambient")]
public class VarAmbient : MonoBehaviour, IMetaStateControlled
{
	public AudioClip m_ambient;
    protected AudioRequest m_outstandingRequest;
    protected MetaState m_controller;

    public int m_priority = 10;

	/// <summary>
	/// One entry per meta state, indexed directly by Controller.State.
	/// </summary>
	[HideInInspector] public LinkedBool[] m_info = new LinkedBool[0];

    public MetaState Controller
    {
		get
		{
			// In the editor outside play mode the controller is looked up on every access, which
			// picks up hierarchy changes. At run time the lookup happens only when none is cached.
			if( Application.isEditor && !Application.isPlaying || !m_controller ) 
			{
				m_controller = MetaState.FindController( transform );
			}
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
    }
    
    public void OnMetaStateChange()
    {
        if (ShouldBePlaying())
        {
            // The null check prevents a second request on repeated state changes.
            if (m_outstandingRequest == null)
            {
                Play();
            }
        }
        else
        {
			Cancel();
		}
	}

	public bool ShouldBePlaying()
	{
		return m_info[Controller.State].val && Layer.IsInputLayer(gameObject.layer);
	}

    public void SyncToMetaState()
    {
        if (Controller != null)
        {
            Controller.StandardSync<LinkedBool>(this, ref m_info);
        }
    }

    protected void Play()
    {
        m_outstandingRequest = AudioManager.PlayAmb(m_ambient, m_priority);
    }

    protected void Cancel()
    {
        if (m_outstandingRequest != null)
        {
            AudioManager.CancelAmb(m_outstandingRequest);
            // Clearing the request lets a later Play start fresh.
            m_outstandingRequest = null;
        }
    }

    protected void OnDestroy()
    {
        Cancel();
	}

    protected void OnZoomupBeganOpening()
    {
        if (m_outstandingRequest == null && ShouldBePlaying())
        {
            Play();
        }
    }

    protected void OnZoomupFinishedClosing()
    {
		Cancel();
	}

    protected void Reset()
    {
        // Empties the entries, then rebuilds them from the controller.
        m_info = new LinkedBool[0];
        SyncToMetaState();
    }
}
