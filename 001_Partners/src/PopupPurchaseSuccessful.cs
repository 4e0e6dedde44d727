using System;

using UnityEngine;

/// <summary>
/// This file implements the PopupPurchaseSuccessful class.
/// </summary>
public class PopupPurchaseSuccessful : PopupBase
{
    /* MEMBERS */

    [SerializeField] private WidgetProductIAP m_widget_product_iap = null;
    [SerializeField] private WidgetProductPack m_widget_pack_02 = null;
    [SerializeField] private WidgetProductPack m_widget_pack_03 = null;
    [SerializeField] private UILabel m_label_currency_premium = null;
    [SerializeField] private UILabel m_label_vip = null;
    [SerializeField] private Transform m_flyoff_origin_currency_premium = null;
    [SerializeField] private Transform m_flyoff_origin_vip = null;
    [SerializeField] private float m_flyoff_delay_step = 0.0f;

    ProductIAPCurrencyPremium m_product_iap = null;



    /* PROPERTIES: STATIC */

    public static double PendingCurrencyPremium { get; set; }

    /* METHODS: PUBLIC - Overrides */

    public override void show(params object[] args)
    {
        // Attempt to find a valid product
        if (args.Length > 0)
        {
            // With no args nothing is shown. Otherwise a missing product, or a pending amount of
            // zero, dismisses the popup instead.
            invoke_show(args.get<ProductIAPCurrencyPremium>(), args);
        }
    }

    

    /* METHODS: PROTECTED */

    protected override void on_show_tweens_complete()
    {
        base.on_show_tweens_complete();

        m_widget_pack_02.refresh();
        m_widget_pack_03.refresh();

        disable_input(this);

        // The flyoffs are staggered: VIP starts one delay step after the show tweens end, premium
        // currency one step later, and packs one step after that.
        float duration = UIHelper.get_duration(m_show_tweens) + m_flyoff_delay_step;

        // Animate VIP
        float result = FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.VIP, PendingCurrencyPremium, duration, m_flyoff_origin_vip);
        duration += m_flyoff_delay_step;

        // Animate premium currency
        result = Math.Max(result, FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, PendingCurrencyPremium, duration, m_flyoff_origin_currency_premium));
        duration += m_flyoff_delay_step;

        // Animate packs
        PendingCurrencyPremium = 0;
        // Falls back to widget 03 when 02 has no product, even if 03 is empty as well.
        WidgetProductPack pack_widget = m_widget_pack_02.Product != null ? m_widget_pack_02 : m_widget_pack_03;
        result = Math.Max(result, pack_widget.show_gift_flyoffs(duration, m_flyoff_delay_step));

        // Input comes back only after the longest flyoff finishes.
        enable_input(this, result);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        m_widget_product_iap.populate(null);
        m_widget_pack_02.populate(null);
        m_widget_pack_03.populate(null);

        // Cleared here as well, because a dismiss before the tweens complete would otherwise leave
        // the amount pending.
        PendingCurrencyPremium = 0;
    }



    /* METHODS: PRIVATE */

    private void invoke_show(ProductIAPCurrencyPremium product, params object[] args)
    {
        // Do not show the popup if there is no product
        if (product == null || PendingCurrencyPremium == 0)
        {
            dismiss();
            return;
        }

        m_product_iap = product;

        // Clear displays
        NGUITools.SetActive(m_widget_pack_02, false);
        NGUITools.SetActive(m_widget_pack_03, false);
        NGUITools.SetActive(m_label_vip, true);

        // Update widget and labels - Should try to have a method for this that doesn't rely a static instance.
        UIHelper.set_value(m_label_currency_premium, PlayerResourceType.CurrencyPremium, PendingCurrencyPremium, 0, 2, true);
        UIHelper.set_value(m_label_vip, PlayerResourceType.VIP, PendingCurrencyPremium, 0, 2, true);

        m_widget_product_iap.populate(m_product_iap);

        // Populate gift with purchase pack display?
        GiftWithPurchase gift = m_product_iap.Gifts.Find(x => x.GiftWithPurchaseType == GiftWithPurchaseType.Pack);
        if (gift != null)
        {
            // The gift's item count picks the widget: 1 fills pack 02, 2 fills pack 03, and any
            // other count leaves both empty.
            int index = gift.NumItems;

            // WIll need two widgets if we add a pack item through the gift system - could make this more dynamic.
            m_widget_pack_02.populate(index == 1 ? m_product_iap : null);
            m_widget_pack_03.populate(index == 2 ? m_product_iap : null);
        }

        // base.show runs last, so the widgets are filled before the show tweens start.
        base.show(args);
    }
}
