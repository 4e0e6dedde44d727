/*
 * Base for full screens. On show it calls a single registered static callback and, unless turned
 * off in the inspector, dismisses every popup. It raises static show and dismiss events when each
 * transition completes. While the screen is showing it pauses its particles when a popup appears
 * and resumes them when one is dismissed, and it refreshes after a Facebook logout.
 */
using System;
using UnityEngine;

public abstract class ScreenBase : UIBase
{
    #region Events

    public static event Action<ScreenBase> on_screen_show_event = null;
    public static event Action<ScreenBase> on_screen_dismiss_event = null;

    #endregion

    #region Data Members

    /// <summary>
    /// Single-slot and static: register_on_show replaces the earlier callback. It must be set
    /// before any screen is shown, because it is invoked without a null check.
    /// </summary>
    private static Action<ScreenBase> on_show_start_callback = null;
    [SerializeField] private bool m_dismiss_all_popups = true;
    #endregion

    #region Public Methods

    public virtual void refresh() { }

    public static void register_on_show(Action<ScreenBase> callback)
    { on_show_start_callback = callback; }

    #endregion

    #region Protected Methods

    protected override void on_show_start()
    {
        base.on_show_start();

        on_show_start_callback(this);

        if (m_dismiss_all_popups)
        {
            // Runs after the callback, so the callback still sees any popups that are open.
            PopupManager.dismiss_all();
        }
    }

    protected sealed override void on_show_complete()
    {
        if (on_screen_show_event != null)
        { on_screen_show_event(this); }
    }

    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();

        if (on_screen_dismiss_event != null)
        { on_screen_dismiss_event(this); }
    }

    /// <summary>
    /// Adds to the base subscriptions, so overrides must call base to keep these listeners.
    /// </summary>
    protected override void add_listeners()
    {
        base.add_listeners();

        GCFacebookManager.on_logout_complete_event += on_logout_complete_listener;
        PopupBase.on_popup_show_event += on_popup_show_listener;
        PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
    }
    
    protected virtual void on_popup_dismiss_listener(PopupBase popup)
    {
        // Resumes particles on any popup dismissal, even if other popups remain open.
        if (IsShowing)
        { UIHelper.play(m_particle_systems); }
    }

    protected virtual void on_popup_show_listener(PopupBase popup)
    {
        if (IsShowing)
        { UIHelper.stop(m_particle_systems, false); }
    }

    #endregion

    #region Private Methods

    private void on_logout_complete_listener()
    {
        if (IsShowing)
        { refresh(); }
    }

    protected override void Awake()
    {
        base.Awake();

        // The true argument includes inactive children, so particles under disabled objects are
        // also paused and resumed.
        m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
    }

    #endregion
}
