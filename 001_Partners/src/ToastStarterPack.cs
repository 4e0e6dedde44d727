/*
 * Advertises the starter pack with a toast that, once shown or clicked, stays off for a configured
 * number of seconds. The time of the last dismissal is stored through SaveSystem, so the cooldown
 * carries across sessions. is_relevant requires the pack to be available and to have a valid
 * product variant after a refresh, and then requires the cooldown to have elapsed.
 */
using UnityEngine;

public class ToastStarterPack : ToastBase
{
    //--------------------------------------------------------------------------
    const string SAVE_KEY_TIME_DISMISSED = "ToastStarterPack::TimeDismissed";

    //--------------------------------------------------------------------------
    double TimeDismissed
    {
        // Stored as a point in Main.CurrentTime's scale.
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    //--------------------------------------------------------------------------
    public double RemainingCooldownSeconds
    {
        // Dismissed at 1000 with a time off of 600 and a current time of 1300 gives 300; after
        // 1600 the result is clamped to 0.
        get { return System.Math.Max(0.0, (TimeDismissed + ABVariables.STARTER_PACK_TOAST_TIME_OFF.Value - Main.CurrentTime)); }
    }

    //--------------------------------------------------------------------------
    public override void on_click()
    {
        base.on_click();
        // Recorded before the popup opens, so the cooldown runs from the click.
        TimeDismissed = Main.CurrentTime;
        PopupManager.show<PopupStarterPack>(StarterPack.Product, UIShowSource.ToastStarterPack);
    }

    //--------------------------------------------------------------------------
    public override bool is_relevant()
    {
        if (!StarterPack.IsAvailable)
        {
            return false;
        }
        // The product is refreshed before its variant is read, so the check sees the current
        // variant.
        StarterPack.refresh_product();
        if (StarterPack.ProductVariant == ProductIAPCurrencyPremium.Variant.Invalid)
        {
            return false;
        }
        // The same limit RemainingCooldownSeconds counts down: relevant once the elapsed time
        // reaches the time off.
        return (Main.CurrentTime - TimeDismissed >= ABVariables.STARTER_PACK_TOAST_TIME_OFF.Value);
    }

    //--------------------------------------------------------------------------
    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_STARTER_PACK.Value;
    }

    //--------------------------------------------------------------------------
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.STARTER_PACK_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }

    //--------------------------------------------------------------------------
    protected override System.Collections.IEnumerator on_wait()
    {
        if (m_remaining_wait <= 0.0f)
        {
            // Running out of on-screen time starts the same cooldown as a click.
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
