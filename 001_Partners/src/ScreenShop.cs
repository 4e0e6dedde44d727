/*
 * Builds the shop as a scrollable list of rows of products, drawn from the available
 * premium-currency IAPs and shop products, and keeps its timers, on/off displays and a "new
 * product" marker in step with that list. show passes its arguments to one of three invoke_show
 * overloads, each storing one pending scroll target (a substring, an IAP variant or a shop
 * variant); snap_to_target uses that target once and then clears it. A shared dirty flag is set by
 * dismissal, timer ticks, sale changes and purchases, and is cleared only when fetch_data rebuilds
 * the rows. A purchase made while the screen shows plays flyoffs with input disabled, then marks
 * the data dirty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenShop : ScreenScrollable
{
    /// <summary>
    /// Fallback substring for premium-currency links. When the requested IAP variant is in no row,
    /// get_data matches it against variant names, offer names and offer IDs.
    /// </summary>
    public const string HYPERLINK_VANILLA = "CurrencyPremiumVariant";

    #region Inspector
    [SerializeField] private WidgetPlayerResource m_widget_income_multiplier = null;
    [SerializeField] private WidgetPlayerResource m_widget_vip = null;

    [SerializeField] private GameObject m_display_advisor_double = null;
    [SerializeField] private GameObject m_display_advisor_standard = null;
    [SerializeField] private GameObject m_display_currency_premium_sale = null;
    [SerializeField] private GameObject m_display_offer_wall = null;
    [SerializeField] private GameObject m_display_footer_small = null;
    [SerializeField] private GameObject m_display_footer_large = null;
    [SerializeField] private GameObject m_display_income_multiplier_active = null;
    [SerializeField] private GameObject m_display_income_multiplier_inactive = null;
    [SerializeField] private GameObject m_display_midas_tap_active = null;
    [SerializeField] private GameObject m_display_midas_tap_inactive = null;
    [SerializeField] private GameObject m_display_new_product = null;

    [SerializeField] private UILabel m_label_midas_tap_coefficient = null;
    [SerializeField] private UILabel m_label_vip_level = null;
    [SerializeField] private UILabel m_label_timer_adivsor = null;
    [SerializeField] private UILabel m_label_timer_adivsor_double = null;
    [SerializeField] private UILabel m_label_timer_sale = null;
    [SerializeField] private UILabel[] m_label_timer_pack = null;
    [SerializeField] private UILabel[] m_label_income_multiplier = null;
    [SerializeField] private UILabel[] m_label_midas_tap = null;
    #endregion

    #region NonInspector
    // Bool used to know what time the advisor countdown should go off of.
    private bool m_is_every_advisor_max = false;

    /// <summary>
    /// Passed to the base refresh, then set false at the end of fetch_data. Dismissal, a pack label
    /// reaching "0:00", midnight, a change in sale availability, a completed timer and a purchase
    /// all set it true.
    /// </summary>
    private bool m_is_data_dirty = false;

    /// <summary>
    /// Pending scroll target for the next snap. Each invoke_show overload sets one of these three
    /// and resets the other two, and snap_to_target checks them in the order substring, IAP, shop.
    /// </summary>
    private ProductIAPCurrencyPremium.Variant m_target_variant_iap = ProductIAPCurrencyPremium.Variant.Invalid;
    private ProductShop.Variant m_target_variant_shop = ProductShop.Variant.Invalid;
    private string m_target_sub_string = string.Empty;
    /// <summary>
    /// Row index of the newest row holding a newly available shop product, or -1. Inside fetch_data
    /// it briefly holds a SortWeight instead, until it is turned into an index.
    /// </summary>
    private int m_index_new = -1;
    #endregion

    #region Events
    /// <summary>
    /// Static, so one handler sees clicks from any instance. It is raised only after a matching row
    /// was found and scrolled to, and it carries the cached name of the requested variant.
    /// </summary>
    public static event Action<string> on_hyperlink_click_event = null;
    #endregion

    #region Properties
    public WidgetPlayerResource WidgetIncomeMultiplier { get { return m_widget_income_multiplier; } }
    public WidgetPlayerResource WidgetVIP { get { return m_widget_vip; } }
    #endregion

    #region Button Clicks
    /// <summary>
    /// Dismisses the shop and records Tapjoy as the last offer wall before the base handler runs,
    /// so the base already sees the updated type.
    /// </summary>
    public override void on_offer_wall_click(WebRedirectSource web_redirect_source)
    {
        dismiss();

        IncentivizeManager.LastOfferWallType = OfferWallType.Tapjoy;

        base.on_offer_wall_click(web_redirect_source);
    }

    /// <summary>
    /// Each of these four buttons links to one fixed variant. The premium button asks for variant
    /// Three and, if that is in no row, falls back to HYPERLINK_VANILLA.
    /// </summary>
    public void on_adivsors_click()
    {
        on_hyperlink_click(ProductShop.Variant.AdvisorOne);
    }

    public void on_currency_premium_click()
    {
        on_hyperlink_click(ProductIAPCurrencyPremium.Variant.Three);
    }

    public void on_midas_tap_click()
    {
        on_hyperlink_click(ProductShop.Variant.MidasTap);
    }

    public void on_multiplier_click()
    {
        on_hyperlink_click(ProductShop.Variant.IncomeMultiplierOne);
    }

    public void on_vip_click()
    {
        // Opens the VIP screen without dismissing the shop.
        ScreenManager.show<ScreenVIP>();
    }
    #endregion

    #region Show & Refresh
    /// <summary>
    /// Arguments are checked in a fixed order: a non-empty string at index 0 wins, then a valid IAP
    /// variant, then a valid shop variant, and only if none is found does the plain base show run.
    /// The show source is read from the same args in every case.
    /// </summary>
    public override void show(params object[] args)
    {
        var source = GameHelperTycoon.get_enum<UIShowSource>(args, UIShowSource.Untracked);

        string scrollTo = GameHelperTycoon.get_string(args, 0, null);
        if (!string.IsNullOrEmpty(scrollTo))
        {
            invoke_show(scrollTo, source);

            return;
        }

        var productIAPVariant = GameHelperTycoon.get_enum<ProductIAPCurrencyPremium.Variant>(args, ProductIAPCurrencyPremium.Variant.Invalid);
        if (productIAPVariant != ProductIAPCurrencyPremium.Variant.Invalid)
        {
            invoke_show(productIAPVariant, source);

            return;
        }

        var variant = GameHelperTycoon.get_enum<ProductShop.Variant>(args, ProductShop.Variant.Invalid);
        if (variant != ProductShop.Variant.Invalid)
        {
            invoke_show(variant, source);

            return;
        }

        base.show(args);
    }

    public override void refresh()
    {
        // Passes the dirty flag and snap_to_target to the base refresh before the display toggles
        // below are set.
        refresh_scrollable_base(m_is_data_dirty, snap_to_target);

        PlayerResourceType multiplier = KingdomManager.INCOME_MULTIPLIER[KingdomManager.ActiveLineage];

        UIHelper.set_value(m_label_vip_level, VIPManager.Level);
        UIHelper.set_value(m_label_midas_tap_coefficient, System.String.Format("{0}x", TapManager.MidasTapCoefficient));

        NGUITools.SetActive(m_display_advisor_standard, !m_is_every_advisor_max && !ProductManager.IsDoubleAdvisorDay);
        // Each second display in a pair reads activeSelf of the first, so the first must be set
        // before it. When every advisor is at max level, both advisor displays hide. Otherwise the
        // double display shows exactly when it is a double-advisor day.
        NGUITools.SetActive(m_display_advisor_double, !m_is_every_advisor_max && !m_display_advisor_standard.activeSelf);

        NGUITools.SetActive(m_display_offer_wall, ABVariables.OFFER_WALL_SHOW_IN_SHOP.Value);
        // The small footer shows with the offer wall and the large footer shows without it.
        NGUITools.SetActive(m_display_footer_small, m_display_offer_wall.activeSelf);
        NGUITools.SetActive(m_display_footer_large, !m_display_footer_small.activeSelf);

        NGUITools.SetActive(m_display_income_multiplier_active, PlayerResourceManager.has_amount(multiplier, 2));
        NGUITools.SetActive(m_display_income_multiplier_inactive, !m_display_income_multiplier_active.activeSelf);

        // A coefficient of 1 counts as inactive. With 2 the active display shows and the label
        // above reads "2x".
        NGUITools.SetActive(m_display_midas_tap_active, TapManager.MidasTapCoefficient > 1);
        NGUITools.SetActive(m_display_midas_tap_inactive, !m_display_midas_tap_active.activeSelf);

        NGUITools.SetActive(m_display_currency_premium_sale, CurrencyPremiumSale.IsAvailable);

        refresh_display_new_product();
        // A timer coroutine is started only when no seconds remain, so each refresh does not start
        // another one.
        if (m_seconds <= 0)
        {
            StartCoroutine(timer_coroutine());
        }
    }

    /// <summary>
    /// Sets the lineage-specific labels and the multiplier widget's resource type before refresh,
    /// then snaps to whatever target invoke_show stored.
    /// </summary>
    protected override void on_show_start()
    {
        base.on_show_start();

        LineageType lineage = KingdomManager.ActiveLineage;

        NGUITools.SetActive(m_display_currency_premium_sale, CurrencyPremiumSale.IsAvailable);

        UIHelper.set_value(m_label_vip_level, VIPManager.Level);
        m_widget_income_multiplier.change_player_resource_type(KingdomManager.ActiveIncomeMultipler);

        UIHelper.set_value(m_label_income_multiplier, StringDefinitions.PHRASE_INCOME_MULTIPLIER[lineage]);
        UIHelper.set_value(m_label_midas_tap, StringDefinitions.PHRASE_MIDAS_TAP_MULTIPLIER[lineage]);

        refresh();
        snap_to_target();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // Forces the next show to rebuild its rows.
        m_is_data_dirty = true;

        m_target_sub_string = string.Empty;
        m_target_variant_iap = ProductIAPCurrencyPremium.Variant.Invalid;
        m_target_variant_shop = ProductShop.Variant.Invalid;

        if (m_scrollable_base.Data == null)
        {
            return;
        }

        // Marks every shop product in the current rows as WasAvailable. Each Data entry must be a
        // WidgetScrollableShop.WidgetData, because the cast result is used without a null check.
        for (int i = 0; i < m_scrollable_base.Data.Length; ++i)
        {
            WidgetScrollableShop.WidgetData widget_data = m_scrollable_base.Data[i] as WidgetScrollableShop.WidgetData;
            for (int j = 0; j < widget_data.Products.Count; ++j)
            {
                ProductShop product = widget_data.Products[j] as ProductShop;
                if (product != null)
                {
                    product.WasAvailable = true;
                }
            }
        }
    }
    #endregion

    #region Listeners
    protected override void add_listeners()
    {
        base.add_listeners();

        // The listener ignores purchases while the screen is not showing.
        ProductBase.on_purchased_event += on_purchased_listener;
    }
    #endregion

    #region ScrollableBase
    /// <summary>
    /// Builds the rows in two passes, premium products first, then shop products, and sorts them by
    /// weight. A row is added to the list only when it closes. Premium rows close at three products
    /// or at once after a pack or starter pack. For example, A, B(pack), C, D, E gives [A, B(pack)]
    /// and [C, D, E]. Shop rows close only at three.
    /// </summary>
    protected override ISortable[] fetch_data()
    {
        List<ProductShop> available_products_shop = ProductManager.get_available_products_shop();
        List<ProductIAPCurrencyPremium> available_products_premium = ProductManager.get_available_products_iap_currency_premium();

        List<WidgetScrollableShop.WidgetData> wdatas = new List<WidgetScrollableShop.WidgetData>(available_products_premium.Count + available_products_shop.Count);
        WidgetScrollableShop.WidgetData wdata = null;

        // Keep track of which widget the "New" display needs to anchor to (if at all).
        m_index_new = -1;

        int count = available_products_premium.Count;
        for (int i = 0; i < count; ++i)
        {
            ProductIAPCurrencyPremium product = available_products_premium[i];

            if (!product.IsAvailable)
            {
                continue;
            }

            // Starter packs are left out unless the A/B flag or the debug override allows them.
            if (product.IsStarterPack && !ABVariables.STARTER_PACK_SHOW_IN_SHOP.Value && !ProductManager.IsDebugEnableAll)
            {
                continue;
            }

            if (wdata == null)
            {
                wdata = new WidgetScrollableShop.WidgetData();
            }

            wdata.add_product(product);

            if (wdata.Products.Count == 3 || product.IsPack || product.IsStarterPack)
            {
                wdatas.Add(wdata);
                wdata = null;
            }
        }

        wdata = null;

        // Starts true and stays true only if no available advisor product has an advisor below max
        // level. This check runs before the skip below, so AdvisorCustom advisors count too.
        m_is_every_advisor_max = true;

        count = available_products_shop.Count;
        for (int i = 0; i < count; ++i)
        {
            ProductShop product = available_products_shop[i];

            var product_shop_advisor = product as ProductShopAdvisor;
            if (product_shop_advisor != null && product_shop_advisor.IsAvailable && !product_shop_advisor.Advisor.IsMaxLevel)
            {
                m_is_every_advisor_max = false;
            }

            // Unavailable products and AdvisorCustom are left out of the rows.
            if (!product.IsAvailable || product.ProductVariant == ProductShop.Variant.AdvisorCustom)
            {
                continue;
            }

            if (wdata == null)
            {
                wdata = new WidgetScrollableShop.WidgetData();
            }

            wdata.add_product(product);

            if (product.IsNewlyAvailable)
            {
                // Keeps the largest SortWeight among rows that got a newly available product. It
                // is turned into a row index after sorting.
                m_index_new = Mathf.Max(m_index_new, wdata.SortWeight);
            }

            if (wdata.Products.Count == 3)
            {
                wdatas.Add(wdata);
                wdata = null;
            }
        }

        SortingHelper.sort(wdatas, SortType.Weight);

        m_is_data_dirty = false;

        if (m_index_new != -1)
        {
            // Finds the row whose SortWeight matches. If none matches, Find returns null and
            // IndexOf gives -1.
            m_index_new = wdatas.IndexOf(wdatas.Find(x => x.SortWeight == m_index_new));

            // If new product is displayed at an index where we can't scroll, hide it after initial display
            if (m_index_new < 2)
            {
                m_index_new = -1;
            }
        }

        return wdatas.ToArray();
    }
    #endregion

    #region Timer
    /// <summary>
    /// The shared countdown follows the time left on packs.
    /// </summary>
    protected override void fetch_seconds()
    {
        m_seconds = ProductManager.SecondsRemainingPacks;
    }

    /// <summary>
    /// Runs on each tick of the base timer. All pack labels copy the base timer text. While the
    /// starter pack is available, shown in the shop and the list is at row 0, the first two labels
    /// show the starter pack's own countdown instead, so the array needs at least two labels. Any
    /// condition that changes the rows sets the dirty flag, and the method refreshes only if the
    /// flag is set.
    /// </summary>
    protected override void on_timer_changed()
    {
        base.on_timer_changed();

        UIHelper.set_value(m_label_timer_pack, m_label_timer.text);

        if (StarterPack.IsAvailable && ABVariables.STARTER_PACK_SHOW_IN_SHOP.Value && m_scrollable_base.ScrollIndex == 0)
        {
            double seconds = StarterPack.SecondsRemaining;

            UIHelper.set_timer(m_label_timer_pack[0], seconds);
            UIHelper.set_timer(m_label_timer_pack[1], seconds);
        }

        for (int i = 0; i < m_label_timer_pack.Length; ++i)
        {
            if (m_label_timer_pack[i].text == "0:00")
            {
                m_is_data_dirty = true;

                break;
            }
        }

        if (!m_is_every_advisor_max)
        {
            double seconds = Main.SecondsUntilMidnight;

            UIHelper.set_timer(m_label_timer_adivsor_double, seconds);
            UIHelper.set_timer(m_label_timer_adivsor, seconds);

            // Within half a second of midnight the rows are marked for rebuild, since advisor
            // offers depend on the day.
            if (Main.SecondsUntilMidnight <= 0.5)
            {
                m_is_data_dirty = true;
            }
        }

        // Tracks changes in sale availability that happen during a tick, so the rows rebuild when
        // a sale starts or ends.
        if (m_display_currency_premium_sale.activeSelf != CurrencyPremiumSale.IsAvailable)
        {
            NGUITools.SetActive(m_display_currency_premium_sale, CurrencyPremiumSale.IsAvailable);

            m_is_data_dirty = true;
        }

        UIHelper.set_timer(m_label_timer_sale, CurrencyPremiumSale.SecondsRemaining);

        if (m_is_data_dirty)
        {
            refresh();
        }
    }

    protected override void on_timer_complete()
    {
        // Forces a rebuild once the pack countdown ends.
        base.on_timer_complete();

        m_is_data_dirty = true;

        refresh();
    }
    #endregion

    #region Logic
    /// <summary>
    /// Stores the substring target. If the shop is already showing it snaps at once; otherwise
    /// base.show runs, and on_show_start snaps to the target. An empty substring dismisses the shop
    /// instead.
    /// </summary>
    private void invoke_show(string product_sub_string, UIShowSource source = UIShowSource.Untracked)
    {
        m_target_sub_string = product_sub_string;
        m_target_variant_iap = ProductIAPCurrencyPremium.Variant.Invalid;
        m_target_variant_shop = ProductShop.Variant.Invalid;

        if (string.IsNullOrEmpty(m_target_sub_string))
        {
            dismiss();

            return;
        }

        if (IsShowing)
        {
            snap_to_target();

            return;
        }

        base.show(source);
    }

    /// <summary>
    /// Unlike the string overload, an Invalid variant is not rejected here. It only leaves
    /// snap_to_target with no target.
    /// </summary>
    private void invoke_show(ProductIAPCurrencyPremium.Variant variant, UIShowSource source = UIShowSource.Untracked)
    {
        m_target_sub_string = string.Empty;
        m_target_variant_iap = variant;
        m_target_variant_shop = ProductShop.Variant.Invalid;

        if (IsShowing)
        {
            snap_to_target();

            return;
        }

        base.show(source);
    }

    private void invoke_show(ProductShop.Variant variant, UIShowSource source = UIShowSource.Untracked)
    {
        m_target_sub_string = string.Empty;
        m_target_variant_shop = variant;
        m_target_variant_iap = ProductIAPCurrencyPremium.Variant.Invalid;

        if (IsShowing)
        {
            snap_to_target();

            return;
        }

        base.show(source);
    }

    /// <summary>
    /// Uses an animated scroll, unlike snap_to_target's instant snap. If no row has the variant, it
    /// neither scrolls nor raises the event.
    /// </summary>
    private void on_hyperlink_click(ProductShop.Variant variant)
    {
        WidgetScrollableShop.WidgetData wdata = get_data(variant);
        if (wdata == null)
        {
            return;
        }

        m_scrollable_base.scroll_to_data(wdata);

        if (on_hyperlink_click_event != null)
        {
            on_hyperlink_click_event(EnumCache.PRODUCT_SHOP_VARIANT[variant]);
        }
    }

    /// <summary>
    /// Falls back to the HYPERLINK_VANILLA substring match, but the event still reports the name of
    /// the requested variant.
    /// </summary>
    private void on_hyperlink_click(ProductIAPCurrencyPremium.Variant variant)
    {
        WidgetScrollableShop.WidgetData wdata = get_data(variant);
        if (wdata == null)
        {
            wdata = get_data(HYPERLINK_VANILLA);
        }

        if (wdata == null)
        {
            return;
        }

        m_scrollable_base.scroll_to_data(wdata);

        if (on_hyperlink_click_event != null)
        {
            on_hyperlink_click_event(EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[variant]);
        }
    }

    /// <summary>
    /// Returns before touching the targets when there are no rows, so a target set before data
    /// exists stays pending. Otherwise all targets are cleared before snapping, so each target is
    /// used only once. With no target, null is passed to snap_to_data.
    /// </summary>
    private void snap_to_target()
    {
        if (m_scrollable_base.Data == null || m_scrollable_base.Data.Length == 0)
        {
            return;
        }

        WidgetScrollableShop.WidgetData target_data = null;
        if (!string.IsNullOrEmpty(m_target_sub_string))
        {
            target_data = get_data(m_target_sub_string);
        }
        else if (m_target_variant_iap != ProductIAPCurrencyPremium.Variant.Invalid)
        {
            target_data = get_data(m_target_variant_iap);
        }
        else if (m_target_variant_shop != ProductShop.Variant.Invalid)
        {
            target_data = get_data(m_target_variant_shop);
        }

        m_target_sub_string = string.Empty;
        m_target_variant_iap = ProductIAPCurrencyPremium.Variant.Invalid;
        m_target_variant_shop = ProductShop.Variant.Invalid;

        m_scrollable_base.snap_to_data(target_data);
    }

    /// <summary>
    /// The marker shows while the new row lies beyond the current scroll index. For example, with
    /// index 5 and ScrollIndex 2 it shows; at ScrollIndex 5 it hides and the index resets to -1, so
    /// it stays hidden until the next fetch_data.
    /// </summary>
    private void refresh_display_new_product()
    {
        if (m_index_new > m_scrollable_base.ScrollIndex)
        {
            NGUITools.SetActive(m_display_new_product, true);
        }
        else
        {
            NGUITools.SetActive(m_display_new_product, false);
            m_index_new = -1;
        }
    }

    /// <summary>
    /// Linear search that returns the first row in list order holding a product with this variant,
    /// or null.
    /// </summary>
    private WidgetScrollableShop.WidgetData get_data(ProductIAPCurrencyPremium.Variant variant)
    {
        if (m_scrollable_base.Data == null)
        {
            return null;
        }

        for (int i = 0; i < m_scrollable_base.Data.Length; ++i)
        {
            WidgetScrollableShop.WidgetData widget_data = m_scrollable_base.Data[i] as WidgetScrollableShop.WidgetData;
            for (int j = 0; j < widget_data.Products.Count; ++j)
            {
                ProductIAPCurrencyPremium iap = widget_data.Products[j] as ProductIAPCurrencyPremium;
                if (iap != null && iap.ProductVariant == variant)
                {
                    return widget_data;
                }
            }
        }

        return null;
    }

    private WidgetScrollableShop.WidgetData get_data(ProductShop.Variant variant)
    {
        if (m_scrollable_base.Data == null)
        {
            return null;
        }

        for (int i = 0; i < m_scrollable_base.Data.Length; ++i)
        {
            WidgetScrollableShop.WidgetData widget_data = m_scrollable_base.Data[i] as WidgetScrollableShop.WidgetData;
            for (int j = 0; j < widget_data.Products.Count; ++j)
            {
                ProductShop shop = widget_data.Products[j] as ProductShop;
                if (shop != null && shop.ProductVariant == variant)
                {
                    return widget_data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Premium products match on the cached variant name, the offer name or the offer ID; shop
    /// products match on the variant name only. String.Contains compares ordinally and is
    /// case-sensitive, and the first row in list order that matches wins.
    /// </summary>
    private WidgetScrollableShop.WidgetData get_data(string sub_string)
    {
        if (m_scrollable_base.Data == null)
        {
            return null;
        }

        for (int i = 0; i < m_scrollable_base.Data.Length; ++i)
        {
            WidgetScrollableShop.WidgetData widget_data = m_scrollable_base.Data[i] as WidgetScrollableShop.WidgetData;
            for (int j = 0; j < widget_data.Products.Count; ++j)
            {
                ProductIAPCurrencyPremium iap = widget_data.Products[j] as ProductIAPCurrencyPremium;
                if (iap != null)
                {
                    if (EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[iap.ProductVariant].Contains(sub_string) || iap.Offer.Name.Contains(sub_string) || iap.Offer.OfferID.Contains(sub_string))
                    {
                        return widget_data;
                    }
                }

                ProductShop shop = widget_data.Products[j] as ProductShop;
                if (shop != null && EnumCache.PRODUCT_SHOP_VARIANT[shop.ProductVariant].Contains(sub_string))
                {
                    return widget_data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the visible row widgets for the one showing this product. Each widget must be a
    /// WidgetScrollableShop.
    /// </summary>
    private WidgetProductBase fetch_widget(ProductBase product)
    {
        for (int i = 0; i < m_scrollable_base.Widgets.Length; ++i)
        {
            WidgetScrollableShop wswidget = m_scrollable_base.Widgets[i] as WidgetScrollableShop;
            WidgetProductBase wproduct = wswidget.fetch_widget(product);
            if (wproduct != null)
            {
                return wproduct;
            }
        }

        return null;
    }
    #endregion

    #region Listeners
    /// <summary>
    /// Waits a frame, plays shop flyoffs, waits another frame, then rebuilds. The rebuild comes
    /// last so the product's widget still exists to anchor the flyoff. Premium products skip the
    /// flyoff step.
    /// </summary>
    private IEnumerator on_purchased_coroutine(ProductBase product)
    {
        yield return null;

        if (product is ProductShop)
        {
            yield return StartCoroutine(product_shop_coroutine(product as ProductShop));
        }

        yield return null;

        m_is_data_dirty = true;

        refresh();
    }

    private IEnumerator product_shop_coroutine(ProductShop product_shop)
    {
        if (product_shop == null)
        {
            yield break;
        }

        // No flyoff plays if the product has no visible widget, for example when it is scrolled
        // out of view.
        WidgetProductBase widget_product = fetch_widget(product_shop);
        if (widget_product == null)
        {
            yield break;
        }

        // Input stays disabled for the delay the flyoff call returns. Midas tap flies toward the
        // active Midas display. Prestige currency shows PreviousPurchaseAmount instead of Amount.
        disable_input(this);

        {
            float delay = 0f;
            if (product_shop is ProductShopMidasTap)
            {
                delay = FlyoffManager.show_popup_midas_tap_flyoffs(this, product_shop.LineageType, 1, 1f, widget_product.TransformWidgetAttach, m_display_midas_tap_active.transform);
            }
            else
            {
                double amount = product_shop is ProductShopCurrencyPrestige ? (product_shop as ProductShopCurrencyPrestige).PreviousPurchaseAmount : product_shop.Amount;

                delay = FlyoffManager.show_popup_resource_flyoffs(this, product_shop.PlayerResourceType, amount, 1, widget_product.TransformWidgetAttach);
            }

            yield return new WaitForSeconds(delay);
        }

        enable_input(this);

        // The crate key popup opens only after input is enabled again.
        if (product_shop is ProductShopCrateKey)
        {
            PopupManager.show<PopupCrateKey>();
        }
    }

    private void on_purchased_listener(ProductBase product, ProductSource source)
    {
        if (!IsShowing)
        {
            return;
        }

        StartCoroutine(on_purchased_coroutine(product));
    }

    /// <summary>
    /// After scrolling stops, checks whether the new-product marker should still show.
    /// </summary>
    private void on_stopped_moving_listener()
    {
        refresh_display_new_product();
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        // Subscribes once in Awake, separately from add_listeners.
        m_scrollable_base.OnStoppedMoving += on_stopped_moving_listener;
    }
    #endregion
}
