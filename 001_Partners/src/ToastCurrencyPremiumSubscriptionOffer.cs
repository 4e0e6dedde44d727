/*
 * Offers the premium currency subscription when it is available and has no time remaining, limited
 * by a dismissal time kept in the save system. A click, or the on time running out, stores the
 * dismissal, and the toast comes back only after the configured off time.
 */
using System.Collections;
using UnityEngine;

public class ToastCurrencyPremiumSubscriptionOffer : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastCurrencyPremiumSubscriptionOffer::TimeDismissed";

    /// <summary>
    /// Persisted, so the cooldown spans sessions.
    /// </summary>
    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        TimeDismissed = Main.CurrentTime;
        PopupManager.show<PopupCurrencyPremiumSubscriptionOffer>();
    }
    public override bool is_relevant()
    {
        if(!CurrencyPremiumSubscription.IsAvailable)
        {
            return false;
        }
        // Any remaining subscription time above zero hides the offer.
        if(CurrencyPremiumSubscription.SecondsRemaining > 0)
        {
            return false;
        }
        // For example, with an off time of 3600 and a dismissal at 1000, the toast is relevant
        // again from 4600.
        return Main.CurrentTime - TimeDismissed >= ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_OFF.Value;
    }
    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_CURRENCY_PREMIUM_SUBSCRIPTION.Value;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        if(m_remaining_wait <= 0f)
        {
            // Running out of display time counts as a dismissal, just like a click.
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
