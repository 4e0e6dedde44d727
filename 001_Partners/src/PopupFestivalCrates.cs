/*
 * Festival crate shop built on PopupProducts. fetch_products loads the festival crate products and
 * one festival pack priced at tier zero. On show the pack widget is populated and a countdown to
 * the festival's end starts. Any festival state change closes the popup.
 */
using UnityEngine;

public class PopupFestivalCrates : PopupProducts
{
    [SerializeField]
    private WidgetPlayerResource m_widget_currency_festival;

    [SerializeField]
    private WidgetProductIAP m_widget_product_pack;

    /// <summary>
    /// Can be null when no festival product matches the price tier, and refresh_widgets_product
    /// then skips it.
    /// </summary>
    private ProductIAPCurrencyPremium m_product_pack;

    // Properties

    public WidgetPlayerResource WidgetCurrencyFestival
    {
        get { return m_widget_currency_festival; }
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();
        // Populated on every show, even when m_product_pack is null.
        m_widget_product_pack.populate(m_product_pack);
        StartCoroutine(timer_coroutine());
    }

    protected override void fetch_products()
    {
        m_products = ProductManager.ProductsFestivalCrate;
        PriceTier price_tier = ProductManager.get_price_tier(ProductTier.Zero);
        m_product_pack = ProductManager.get_product_festival(price_tier);
    }

    protected override void refresh_widgets_product()
    {
        base.refresh_widgets_product();

        // The pack refreshes after the base product refresh and only when a pack was found.
        if (m_product_pack == null)
        {
            return;
        }

        m_product_pack.refresh();
        m_widget_product_pack.refresh();
    }

    protected override void fetch_seconds()
    {
        m_seconds = FestivalManager.SecondsRemaining;
    }
    
    protected override void add_listeners()
    {
        base.add_listeners();
        // Paired with the removal in remove_listeners, so the handler stays attached only between
        // the base listener hooks.
        FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
    }

    protected override void remove_listeners()
    {
        base.remove_listeners();
        FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
    }

    // Event Handlers

    private void on_festival_state_changed_listener()
    {
        dismiss();
    }
}
