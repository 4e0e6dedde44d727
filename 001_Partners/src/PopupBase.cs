/*
 * Base for popups. On show it calls a single registered static callback and turns on a faded
 * background of the serialized type. On dismiss it stops the popup's particles and turns that
 * background off. When each transition completes it raises static show and dismiss events, which
 * ScreenBase listens to. confirm_purchase routes a purchase through a confirmation popup that
 * calls back into the subclass's purchase().
 */
using System;
using UnityEngine;

public abstract class PopupBase : UIBase
{
    #region Events
    public static event Action<PopupBase> on_popup_show_event = null;
    public static event Action<PopupBase> on_popup_dismiss_event = null;

    #endregion

    #region Properties

    public FadedBackgroundType FadedBackgroundType { get { return m_faded_background_type; } }

    #endregion

    #region Data Members

    /// <summary>
    /// Static and single-slot: register_on_show replaces any earlier callback rather than adding to
    /// it.
    /// </summary>
    private static Action<PopupBase> on_show_start_callback = null;

    [SerializeField] protected FadedBackgroundType m_faded_background_type = FadedBackgroundType.Popup;

    #endregion

    #region Public Methods

    public static void register_on_show(Action<PopupBase> callback)
    { on_show_start_callback = callback; }

    #endregion

    #region Protected Methods

    protected override void on_show_start()
    {
        base.on_show_start();
        
        // Called with no null check, so register_on_show must have been called before any popup is
        // shown.
        on_show_start_callback(this);

        UIManager.enable_faded_background(this, FadedBackgroundType, false);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        UIHelper.stop(m_particle_systems, true);

        UIManager.disable_faded_background(this, FadedBackgroundType, false);
    }

    /// <summary>
    /// Sealed, so subclasses cannot stop the show event from firing.
    /// </summary>
    protected sealed override void on_show_complete()
    {
        if (on_popup_show_event != null)
        { on_popup_show_event(this); }
    }

    protected sealed override void on_dismiss_complete()
    {
        base.on_dismiss_complete();
        if (on_popup_dismiss_event != null)
        { on_popup_dismiss_event(this); }
    }

    protected virtual void purchase() {}
    
    protected virtual void confirm_purchase(string product, PlayerResourceChangeData price, UIShowSource source)
    {
        // Dismisses this popup before opening the confirmation, so only the confirmation is on
        // screen.
        dismiss();

        string description = Localization.Format("DESCRIPTION_CONFIRM_PURCHASE", product, StringDefinitions.build_string(price, 0, 2, true));

        // Premium prices use the premium confirmation popup. Both popup types take the callback
        // through a static OnConfirm, which is set after show.
        if (price.PlayerResourceType == PlayerResourceType.CurrencyPremium)
        {
            PopupManager.show<PopupConfirmationPremium>(Localization.Get("TITLE_PURCHASE"), description, source);

            PopupConfirmationPremium.OnConfirm = purchase;
        }
        else
        {
            PopupManager.show<PopupConfirmation>(Localization.Get("TITLE_PURCHASE"), description, source);

            PopupConfirmation.OnConfirm = purchase;
        }
    }

    #endregion
}
