using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIButton modified to accommodate multiple behaviors when pressing and holding the 
/// current object. Pressing and holding the object normally triggers an OnClick event, which 
/// we don't want when using UIButton. Instead, we want to trigger specific events when 
/// pressing and releasing. 
/// </summary>
public class UIButtonHold : UIButton
{
    [SerializeField] List<EventDelegate> m_on_press_events = new List<EventDelegate>();
    [SerializeField] List<EventDelegate> m_on_release_events = new List<EventDelegate>();
    [SerializeField] List<EventDelegate> m_on_drag_out_events = new List<EventDelegate>();

    // flag indicating if the pointer has dragged out of the object since it was pressed
    bool m_has_dragged_out;

    // flag indicating if the object has been pressed at least once
    bool m_has_been_pressed;

    /// <!-- Public data -->
    public List<EventDelegate> OnPressEvents
    {
        get { return m_on_press_events; }
    }

    public List<EventDelegate> OnReleaseEvents
    {
        get { return m_on_release_events; }
    }

    public List<EventDelegate> OnDragOutEvents
    {
        get { return m_on_drag_out_events; }
    }

    /// <!-- Lifecycle functions -->
    protected override void OnClick()
    {

    }

    /// <summary>
    /// Press and release fire their own delegate lists instead of OnClick. UIButton.current being
    /// set means this press came from inside a delegate being executed, so it is ignored to avoid
    /// re-entry.
    /// </summary>
    protected override void OnPress(bool is_pressed)
    {
        base.OnPress(is_pressed);

        if (UIButton.current != null || !isEnabled)
            return;

        if (is_pressed) 
        {
            if (IsAvailable)
            {
                m_has_been_pressed = true;
                m_has_dragged_out = false;
                execute_delegates(m_on_press_events);
            }
            else {
                NGUITools.play_tweens(unavailableTweens, true, true);
                execute_delegates(onUnavailableClick);
            }
        }
        else if (m_has_been_pressed && !m_has_dragged_out)
        {
            m_has_been_pressed = false;
            execute_delegates(m_on_release_events);
        }
    }

    protected override void OnDragOut()
    {
        if (m_has_been_pressed)
        {
            m_has_dragged_out = true;
            execute_delegates(m_on_drag_out_events);
        }

        base.OnDragOut();
    }

    /// <summary>
    /// Disabling mid-press fires the release events so listeners still see the hold end. Both flags
    /// are then cleared so no stale press carries over.
    /// </summary>
    protected override void OnDisable()
    {
        if (m_has_been_pressed && !m_has_dragged_out)
        {
            execute_delegates(m_on_release_events);
        }
        m_has_dragged_out = false;
        m_has_been_pressed = false;

        base.OnDisable();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_has_dragged_out = false;
        m_has_been_pressed = false;
    }

    /// <!-- Private Methods -->
    void execute_delegates(List<EventDelegate> events)
    {
        // Sets current around execution so delegates can read the sender and nested OnPress calls
        // bail out.
        UIButton.current = this;
        EventDelegate.Execute(events);
        UIButton.current = null;
    }
}
