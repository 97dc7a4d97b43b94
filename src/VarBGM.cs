/*
 * Plays background music through the audio manager while m_info is true for the controller's
 * current meta state and the object is on an input layer. Play stores a single outstanding
 * request. Cancel releases it when the state turns it off, when zoom-up finishes closing, or on
 * destroy. Zoom-up opening restarts the music when it should be playing and none is requested.
 */
using UnityEngine;

/// \ingroup GameBuilding
[AddComponentMenu("Game Building/Varying BGM")]
public class VarBGM : MonoBehaviour, IMetaStateControlled
{
    public AudioClip m_bgm;
    protected AudioRequest m_outstandingRequest;
    protected MetaState m_controller;

    public int m_priority = 10;

    /// <summary>
    /// Indexed by the controller's State value, one entry per meta state.
    /// </summary>
    [HideInInspector] public LinkedBool[] m_info = new LinkedBool[0];

    public MetaState Controller
    {
        get
        {
            // Outside play mode in the editor the lookup is repeated on every access. During play
            // it runs only while no controller is cached.
            if (Application.isEditor && !Application.isPlaying || !m_controller)
            {
                m_controller = MetaState.FindController(transform);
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
            // Skipping Play when a request exists avoids stacking duplicate BGM requests.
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
        // Both conditions must hold. An object moved off an input layer stops its music on the
        // next state change.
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
        m_outstandingRequest = AudioManager.PlayBGM(m_bgm, m_priority);
    }

    protected void Cancel()
    {
        if (m_outstandingRequest != null)
        {
            AudioManager.CancelBGM(m_outstandingRequest);
            // Nulling the request allows Play to run again later.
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
        m_info = new LinkedBool[0];
        // Discards existing entries and rebuilds them from the controller.
        SyncToMetaState();
    }
}
