using System;


using UnityEngine;

/// <summary>
/// This file implements the PopupProductCoupon class.
/// </summary>
public class PopupProductCoupon : PopupBase
{
    /* METHODS: PUBLIC */

    // Fired when the player clicks on the get currency button.
    public static event Action on_get_currency_click_event = null;



    /* METHODS: PUBLIC - Button (Click) */

    // Template for 'get currency' button callback.
    public void on_get_currency_click()
    {
        dismiss();

        // Open the shop
        ScreenManager.show<ScreenShop>(ProductIAPCurrencyPremium.Variant.One, UIShowSource.PopupProductCouponButton);

        if (on_get_currency_click_event != null)
            on_get_currency_click_event();
    }





    /* PROPERTIES: STATIC */

    public static bool Pending { get; set; }



    /* METHODS: PUBLIC - Popup Show If Pending (Static) */

    public static bool show_if_pending()
    {
        // Do not present the popup if there is no coupon
        if (!ProductCoupon.IsAvailable) Pending = false;

        if (!Pending) return false;

        // Do not present the popup if the purchase popup is pending
        if (PopupPurchaseSuccessful.PendingCurrencyPremium > 0)
            return false;

        PopupManager.show<PopupProductCoupon>();
        Pending = false;
        return true;
    }



    /* MEMBERS */

    [SerializeField] private WidgetProductIAP m_widget_product = null;
    [SerializeField] private UILabel m_label_description = null;

    [SerializeField] private UIButton[] m_button_purchase = new UIButton[0];
    [SerializeField] private UIButton[] m_button_shop = new UIButton[0];




	/* METHODS: PROTECTED */

	protected override void on_show_start()
    {
        base.on_show_start();

        switch (ProductCoupon.CouponSource)
        {
            case CouponSource.Advisor:     UIHelper.set_loc(m_label_description, "DESCRIPTION_COUPON_ACQUIRED_ADVISOR");     break;
            // Debug coupons reuse the advisor text. Any source not listed here leaves the label as
            // it was.
            case CouponSource.Debug:       UIHelper.set_loc(m_label_description, "DESCRIPTION_COUPON_ACQUIRED_ADVISOR");     break;
            case CouponSource.IAP:         UIHelper.set_loc(m_label_description, "DESCRIPTION_COUPON_ACQUIRED_IAP");         break;
            case CouponSource.RewardCrate: UIHelper.set_loc(m_label_description, "DESCRIPTION_COUPON_ACQUIRED_REWARD_CRATE"); break;
        }

        // Discount coupons show their own discount product. Other coupon types look up the target
        // product, and the cast yields null if that product is not premium currency.
        ProductIAPCurrencyPremium product = ProductCoupon.CouponType == CouponType.Discount ?
                                            ProductCoupon.DiscountProduct :
                                            ProductManager.get_product(ProductCoupon.Target) as ProductIAPCurrencyPremium;
        m_widget_product.populate(product);

        // Adjust portions of the popup based on remote config.
        NGUITools.SetActive(m_button_purchase, ABVariables.COUPON_LAYOUT_BUY.Value);
        NGUITools.SetActive(m_button_shop, !ABVariables.COUPON_LAYOUT_BUY.Value);
    }
}
