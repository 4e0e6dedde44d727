/*
 * Shows and buys a real-money product that grants premium currency. refresh works out the
 * displayed premium amount, either 30 days of the subscription's daily amount or the product
 * amount minus any sale gift, then switches the VIP, sale and coupon displays before deferring to
 * the base class. A click checks connectivity and the overflow limit, then subscribes to IAPHelper
 * events before calling purchase. The initiated, failed and successful listeners lock and unlock
 * the parent UI's input, cache the amount shown on the success popup, and pick the popup that
 * follows. If the IAP plugin is not yet initialized at Awake, the price text waits for its
 * initialized event.
 */
using System;
using UnityEngine;

public class WidgetProductIAP : WidgetProductBase
{
    [SerializeField]
    protected WidgetProductCoupon m_widget_coupon;
    [SerializeField]
    protected GameObject m_display_vip;
    [SerializeField]
    protected UILabel m_label_amount_vip;
    [SerializeField]
    protected UILabel m_label_appraisal;

    /// <summary>
    /// Raised only after a click passes the connectivity and overflow checks and purchase has been
    /// called.
    /// </summary>
    public static event Action<WidgetProductIAP> on_purchase_click_event;

    public ProductIAP Product
    {
        get
        {
            // Null when Data holds a different product type.
            return Data as ProductIAP;
        }
    }

    public override bool is_product_valid(ProductBase product)
    {
        return product is ProductIAP;
    }

    public override void refresh()
    {
        if (Product == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        double amount_premium_product = 0;
        if (Product is ProductIAPSubscription)
        {
            // A daily amount of 10 shows as 300.
            amount_premium_product = CurrencyPremiumSubscription.AmountPerDay * 30;
        }
        else
        {
            amount_premium_product = Product.get_amount(PlayerResourceType.CurrencyPremium, true, true);
        }
        // Only a gift of type Sale is counted. Subtracting it splits the display: for a product
        // worth 1200 that includes a 200 sale gift, the amount label shows 1000 and the sale
        // display shows 200.
        GiftWithPurchase purchase_gift_sale = Product.Gifts.Find(GiftWithPurchase => GiftWithPurchase.GiftWithPurchaseType == GiftWithPurchaseType.Sale);
        double amount_premium_gift_sale = purchase_gift_sale != null ? purchase_gift_sale.get_amount(PlayerResourceType.CurrencyPremium, true) : 0;
        amount_premium_product -= amount_premium_gift_sale;

        if (m_label_amount != null)
        {
            UIHelper.set_value(m_label_amount, PlayerResourceType.CurrencyPremium, amount_premium_product, 0, 2, true);
            NGUITools.SetActive(m_label_amount, true);
            NGUITools.SetActive(m_label_amount_vip, false);
        }

        // With a positive VIP coefficient, the text already formatted in m_label_amount is copied
        // into the VIP label, and the VIP label is shown in its place.
        bool has_vip = VIPManager.CoefficientCurrencyPremium > 0;
        NGUITools.SetActive(m_display_vip, has_vip);
        if (m_label_amount_vip != null && has_vip)
        {
            UIHelper.set_value(m_label_amount_vip, m_label_amount.text);
            NGUITools.SetActive(m_label_amount, false);
            NGUITools.SetActive(m_label_amount_vip, true);
        }

        if (m_display_sale != null)
        {
            NGUITools.SetActive(m_display_sale, amount_premium_gift_sale > 0);
            UILabel[] sale_amounts = m_display_sale.GetComponentsInChildren<UILabel>();
            UIHelper.set_value(sale_amounts, amount_premium_gift_sale, 2, true);
        }

        if (m_widget_coupon != null)
        {
            m_widget_coupon.populate(Product as ProductIAPCurrencyPremium);
            // The purchase button is hidden whenever the coupon widget reports any coupon type
            // other than Invalid.
            NGUITools.SetActive(m_button_purchase, m_widget_coupon.CouponType == CouponType.Invalid);
        }

        base.refresh();
    }

    public override void on_purchase_click()
    {
        if (!NetworkStateManager.isConnected)
        {
            PopupManager.show<PopupNoInternet>();
            return;
        }

        // Check if player will overflow if they purchase this item
        if (PlayerResourceManager.get_amount(Product.PlayerResourceType) >
            1e308 - Product.get_amount(PlayerResourceType.CurrencyPremium, true, true))
        {
            // Reached when the current holdings are above 1e308 minus the product's premium
            // amount, which is close to the largest double. The purchase is not started.
            string desc =
                Localization.Format("DESCRIPTION_PLAYER_RESOURCE_OVERFLOW", StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[PlayerResourceType.CurrencyPremium]);
            PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), desc);
            return;
        }

        // Listeners are attached per click. add_listeners removes them first, so repeated clicks
        // do not stack duplicate handlers.
        add_listeners();
        purchase();

        if (on_purchase_click_event != null)
        {
            on_purchase_click_event.Invoke(this);
        }
    }

    protected override void set_price_text()
    {
        if (Product == null)
        {
            return;
        }
        UIHelper.set_value(m_label_price, Product.DisplayPrice);
        UIHelper.set_value(m_label_appraisal, Product.Appraisal);
    }

    /// <summary>
    /// Removing before adding leaves at most one subscription per handler for this widget.
    /// </summary>
    private void add_listeners()
    {
        remove_listeners();
        IAPHelper.on_purchase_failed_event += on_purchase_failed_listener;
        IAPHelper.on_purchase_initiated_event += on_purchase_initiated_listener;
        IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
    }

    private void remove_listeners()
    {
        IAPHelper.on_purchase_failed_event -= on_purchase_failed_listener;
        IAPHelper.on_purchase_initiated_event -= on_purchase_initiated_listener;
        IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
    }

    /// <summary>
    /// On failure, unsubscribes, re-enables the input that the initiated listener locked, and
    /// clears the cached success amount.
    /// </summary>
    private void on_purchase_failed_listener(string sku)
    {
        remove_listeners();
        m_parent_ui.enable_input(this);

        // Clear out cached amount for IAP purchase
        PopupPurchaseSuccessful.PendingCurrencyPremium = 0;
        PopupManager.show<PopupPurchaseFailed>();
    }

    private void on_purchase_initiated_listener(string sku)
    {
        // Input stays disabled until the failed or successful listener runs. A BOGO coupon doubles
        // the cached amount, so 500 is cached as 1000.
        m_parent_ui.disable_input(this);

        // Store a cached copy of the amount to display on the success popup
        PopupPurchaseSuccessful.PendingCurrencyPremium = Product.get_amount(PlayerResourceType.CurrencyPremium, true, true)
            * (m_widget_coupon != null && m_widget_coupon.CouponType == CouponType.BOGO ? 2 : 1);
    }

    /// <summary>
    /// IAPHelper's events are static, so every subscribed widget receives them. The offer check
    /// ignores completions for other products and keeps this widget's listeners in place until its
    /// own offer completes.
    /// </summary>
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        if (Product == null || Product.Offer != offer)
        {
            return;
        }
        remove_listeners();
        m_parent_ui.enable_input(this);

        // If the product is a subscription, don't do anything as the presence
        // of the popup signals that they purchased..
        if (Product is ProductIAPSubscription && m_parent_ui is PopupCurrencyPremiumSubscriptionCollect)
        {
            return;
        }

        // A hosting popup is dismissed before the follow-up popup opens.
        if (m_parent_ui is PopupBase)
        {
            m_parent_ui.dismiss();
        }

        // A subscription opens the collect popup and a premium-currency product opens the success
        // popup. Other IAP types open nothing further.
        if (Product is ProductIAPSubscription)
        {
            PopupManager.show<PopupCurrencyPremiumSubscriptionCollect>();
        }
        else if (Product is ProductIAPCurrencyPremium)
        {
            PopupManager.show<PopupPurchaseSuccessful>(Product as ProductIAPCurrencyPremium);
        }
    }

    /// <summary>
    /// Runs once: it unsubscribes itself and fills in the price text after the plugin reports it is
    /// initialized.
    /// </summary>
    private void on_initialized_listener()
    {
        IAPHelper.on_initialized_event -= on_initialized_listener;
        set_price_text();
    }

    protected override void Awake()
    {
        base.Awake();
        if (!IAPHelper.PluginInitialized)
        {
            IAPHelper.on_initialized_event += on_initialized_listener;
        }
    }
}
