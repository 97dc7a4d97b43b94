using UnityEngine;

/// <summary>
/// Badge that slides away by m_hiddenOffset unless the GUI is visible and its variable is true.
/// </summary>
public class CEBadge : GameGUIItem, IStateListener
{
    [SerializeField]
    protected StateBool m_variable; // a CE is done if this is true
    [SerializeField]
    protected Vector3 m_hiddenOffset; // how much to move to hide

    Vector3 m_startPosition; // where we were when we started

    void Start()
    {
        // The position is captured once, so hiding and showing never drift.
        m_startPosition = transform.position;
        StateManager.Subscribe(m_variable, this);
        UpdateVisibility();
    }

    protected override void Update()
    {
        // nothing in the parent class to actually use, don't call it

        UpdateVisibility();
    }

    public void OnStateChange()
    {
        UpdateVisibility();
    }
    
    public void UpdateVisibility()
    {
        bool shouldShow = GameGUIManager.Visible && m_variable.Value;
        transform.position = m_startPosition + m_hiddenOffset * (shouldShow ? 0 : 1);
    }
}
