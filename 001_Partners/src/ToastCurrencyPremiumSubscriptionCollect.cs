/*
 * Shows a toast whenever the premium currency subscription can be collected; clicking it opens the
 * collect popup.
 */
using UnityEngine;

public class ToastCurrencyPremiumSubscriptionCollect : ToastBase
{
    public override void on_click()
    {
        base.on_click();
        PopupManager.show<PopupCurrencyPremiumSubscriptionCollect>();
    }
    public override bool is_relevant()
    {
        return CurrencyPremiumSubscription.CanCollect;
    }
}
