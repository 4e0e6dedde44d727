/*
 * Offer-wall toast shown only when the player has less premium currency than a set threshold, is
 * at or above a minimum level, and enough time has passed since the last dismissal. A click or a
 * timed-out display both record the dismissal date, and is_relevant measures its cooldown from
 * that date. A premium-currency purchase made after that dismissal switches to a separate cooldown
 * value.
 */
using UnityEngine;

using System;
using System.Collections;

public class ToastTapjoy : ToastBase
{
    private const string SAVE_KEY_DATE_DISMISSED = "ToastTapjoy::DateDismissed";
    
    private DateTime DateDismissed
    {
        // Falls back to a default DateTime when nothing is saved, so the first check sees a very
        // long elapsed time and passes the cooldown.
        get { return SaveSystem.get_date(SAVE_KEY_DATE_DISMISSED, new DateTime()); }
        set { SaveSystem.set_date(SAVE_KEY_DATE_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();

        DateDismissed = Main.Date;

        IncentivizeManager.LastOfferWallType = OfferWallType.Tapjoy;
        PopupManager.web_redirect(UIManager.Toaster, WebRedirectDestination.OfferWall, WebRedirectSource.FreeCurrencyPremium);
    }

    public override bool is_relevant()
    {
        if (PlayerResourceManager.has_amount(PlayerResourceType.CurrencyPremium, ABVariables.OFFER_WALL_TOAST_LOW_GEMS_TRIGGER.Value))
            return false;

        if (PlayerManager.Level < ABVariables.OFFER_WALL_TOAST_MIN_LEVEL.Value)
            return false;

        ProductIAPCurrencyPremium last_purchase = ProductManager.get_last_product_purchased<ProductIAPCurrencyPremium>();
        // The IAP cooldown applies only when the latest premium purchase is newer than the last
        // dismissal; with no recorded purchase the standard cooldown is used.
        double cooldown = last_purchase != null && last_purchase.LastPurchaseDate > DateDismissed ? ABVariables.OFFER_WALL_TOAST_COOLDOWN_IAP.Value : ABVariables.OFFER_WALL_TOAST_COOLDOWN.Value;

        return (Main.Date - DateDismissed).TotalSeconds >= cooldown;
    }

    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_OFFER_WALL.Value;
    }

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();

        m_remaining_wait = ABVariables.OFFER_WALL_TOAST_TIME_ON.Value;

        StartCoroutine(waiting_coroutine());
    }

    protected override IEnumerator on_wait()
    {
        // The dismissal is stamped only once the wait has run out, so timing out restarts the
        // cooldown the same way a click does.
        if (m_remaining_wait <= 0f)
            DateDismissed = Main.Date;

        yield break;
    }
}
