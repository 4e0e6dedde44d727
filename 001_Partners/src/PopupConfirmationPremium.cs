/*
 * A confirmation popup for premium-currency spends. It keeps its own static confirm and decline
 * callbacks and raises static events when either button is clicked. Each invoke method runs its
 * callback only if the recorded decision matches, and then clears both callbacks.
 */
using System;
using UnityEngine;

public class PopupConfirmationPremium : PopupConfirmation
{
    #region Events

    public static event Action on_popup_confirmation_premium_confirm_event = null;
    public static event Action on_popup_confirmation_premium_decline_event = null;

    #endregion

    #region Properties

    /// <summary>
    /// Static, so only one pending confirmation callback exists at a time; callers set it right
    /// after showing the popup.
    /// </summary>
    public static System.Action OnConfirm { get; set; }
    public static System.Action OnDecline { get; set; }

    #endregion

    #region Protected Methods

    public override void on_confirm_click()
    {
        // Base handling runs before the premium confirm event is raised.
        base.on_confirm_click();

        if (on_popup_confirmation_premium_confirm_event != null)
        { on_popup_confirmation_premium_confirm_event(); }
    }

    public override void on_decline_click()
    {
        base.on_decline_click();

        if (on_popup_confirmation_premium_decline_event != null)
        { on_popup_confirmation_premium_decline_event(); }
    }

    public override void invoke_confirm_callback()
    {
        // Runs OnConfirm only when the decision was Confirmed. Otherwise the callbacks are cleared
        // without running.
        if (DescisionState == State.Confirmed)
        { if (OnConfirm != null) { OnConfirm.Invoke(); } }

        clear_callbacks();
    }

    public override void invoke_decline_callback()
    {
        if (DescisionState == State.Declined)
        { if (OnDecline != null) { OnDecline.Invoke(); } }

        clear_callbacks();
    }
    protected override void clear_callbacks()
    {
        // Both are cleared together, so a callback left from one popup never fires for a later
        // one.
        OnConfirm = OnDecline = null;
    }

    #endregion
}
