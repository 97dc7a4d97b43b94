/*
 * Holds a weight that hangs from a hook. When dropped after a drag, it swaps hooks with the mass
 * on the hook nearest the drop point, then asks the puzzle to check completion. Once the puzzle is
 * complete, it just snaps back to its current hook.
 */
using UnityEngine;

public class LeverBalanceMass : MonoBehaviour
{
    [SerializeField] float m_mass;
    [SerializeField] Transform m_pivot;

    LeverBalanceHook m_hook;

    void Start()
    {
        m_hook = transform.parent.GetComponent<LeverBalanceHook>();
        if (m_hook == null)
            Debug.Log("Mass isn't on a hook.", this);
        else
            Hook = m_hook;
    }

    void Update ()
    {

    }

    void OnInputDown()
    {

    }

    void OnDragEnded()
    {
        Owner.ClinkSFX();

        if (Owner.Complete)
        {
            Hook = Hook; // reattach to the current hook
            return;
        }

        LeverBalanceHook destHook = Owner.ClosestHook(transform.position);
        
        // save current mass and hook
        LeverBalanceHook originHook = Hook;
        LeverBalanceMass endMass = destHook.Mass;

        Hook = destHook;
        endMass.Hook = originHook;
        Owner.CheckCompleted();
    }

    public LeverBalancePuzzle Owner { get; set; }

    public float Mass { get { return m_mass; } }

    public LeverBalanceHook Hook
    {
        get
        {
            return m_hook;
        }
        set
        {
            m_hook = value;
            m_hook.Mass = this;

            transform.parent = value.transform;
            // Offsets the mass so its pivot, scaled by the mass's own scale, sits at the hook
            // origin; e.g. pivot (0,1) with scale 2 puts the mass at (0,-2).
            transform.localPosition = -Vector3.Scale(m_pivot.localPosition, transform.localScale);
        }
    }
}
