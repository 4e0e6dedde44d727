/*
 * Sends the player to an offer wall through a web redirect when the wall is enabled, their crate
 * keys are below a threshold and their level is high enough. It uses a dismissal date kept in the
 * save system. The cooldown it applies depends on whether a premium currency purchase came after
 * that date.
 */
using System.Collections;
using System;
using UnityEngine;

public class ToastIronSource : ToastBase
{
    private const string SAVE_KEY_DATE_DISMISSED = "ToastIronSource::DateDismissed";

    private DateTime DateDismissed
    {
        get { return SaveSystem.get_date(SAVE_KEY_DATE_DISMISSED); }
        set { SaveSystem.set_date(SAVE_KEY_DATE_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        DateDismissed = Main.Date;
        // Records which offer wall was opened before redirecting.
        IncentivizeManager.LastOfferWallType = OfferWallType.IronSource;
        PopupManager.web_redirect(UIManager.Toaster, WebRedirectDestination.OfferWall, WebRedirectSource.FreeCrateKeys);
    }
    public override bool is_relevant()
    {
        if(!ABVariables.IRON_SOURCE_OFFER_WALL_ENABLED.Value)
        {
            return false;
        }
        // Players who already hold the trigger amount of crate keys are not shown the toast.
        if(PlayerResourceManager.has_amount(PlayerResourceType.CrateKey, ABVariables.OFFER_WALL_TOAST_LOW_GEMS_TRIGGER.Value))
        {
            return false;
        }
        if(PlayerManager.Level < ABVariables.OFFER_WALL_TOAST_MIN_LEVEL.Value)
        {
            return false;
        }
        ProductIAPCurrencyPremium product = ProductManager.get_last_product_purchased<ProductIAPCurrencyPremium>();
        // A last premium purchase newer than the last dismissal selects the IAP cooldown. No
        // purchase, or an older one, selects the standard cooldown.
        double seconds_cooldown = product != null && product.LastPurchaseDate > DateDismissed?
            ABVariables.OFFER_WALL_TOAST_COOLDOWN_IAP.Value : ABVariables.OFFER_WALL_TOAST_COOLDOWN.Value;
        // For example, two hours since the dismissal gives 7200 seconds, which is compared against
        // the chosen cooldown.
        return (Main.Date - DateDismissed).TotalSeconds >= seconds_cooldown;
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
        if(m_remaining_wait <= 0f)
        {
            // A timeout also stamps the dismissal date.
            DateDismissed = Main.Date;
        }
        yield break;
    }
}
