/*
 * Offers a premium currency subscription next to a one-off premium currency product, with labels
 * for the daily and total subscription amounts. IsDeclined records whether the player closed the
 * popup through the dismiss button.
 */
using UnityEngine;

public class PopupCurrencyPremiumSubscriptionOffer : PopupBase
{
    [SerializeField]
    private UILabel m_label_daily;

    [SerializeField]
    private UILabel m_label_description;

    [SerializeField]
    private WidgetProductIAP m_widget_product_subscription;

    [SerializeField]
    private WidgetProductIAP m_widget_product_default;

    // Properties

    public bool IsDeclined
    {
        get;
        private set;
    }

    // Event Handlers

    public void on_dismiss_click()
    {
        IsDeclined = true;
        dismiss();
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();
        // Reset on every show, so IsDeclined is true only when on_dismiss_click ran during the
        // current showing.
        IsDeclined = false;

        m_widget_product_subscription.populate(ProductManager.get_product(ProductIAPSubscription.Variant.CurrencyPremiumA));
        m_widget_product_default.populate(ProductManager.get_product(ProductIAPCurrencyPremium.Variant.Three));

        // Both amounts come from CurrencyPremiumSubscription and are formatted with
        // double_to_string before being inserted into the localized phrases.
        UIHelper.set_loc(m_label_daily, "PHRASE_CURRENCY_PREMIUM_SUBSCRIPTION_DAILY",
                         StringDefinitions.double_to_string(CurrencyPremiumSubscription.AmountPerDay));
        UIHelper.set_loc(m_label_description, "DESCRIPTION_PRODUCT_CURRENCY_PREMIUM_SUBSCRIPTION",
                         StringDefinitions.double_to_string(CurrencyPremiumSubscription.AmountTotal));
    }
}
