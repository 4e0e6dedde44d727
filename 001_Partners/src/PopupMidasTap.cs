/*
 * Popup for buying or upgrading the Midas tap tier with in-game currency. on_purchase_click checks
 * funds and sends large prices through a premium confirmation popup; smaller prices are bought
 * directly. purchase finalizes the product, sets m_was_purchased and refreshes the displays.
 * purchase_coroutine then plays the new-tier animation and swaps the tier and multiplier labels as
 * the tweens progress. It runs right after a direct purchase, or when the show tweens complete
 * while a purchase is pending.
 */
using System.Collections;
using UnityEngine;

public class PopupMidasTap : PopupBase
{
    [SerializeField] private GameObject m_display_buy;
    [SerializeField] private GameObject m_display_tier_new;
    [SerializeField] private GameObject m_display_maxed_out;
    [SerializeField] private GameObject m_display_upgrade;

    [SerializeField] private UIButton m_button_purchase;

    [SerializeField] private UILabel m_label_tier;
    [SerializeField] private UILabel m_label_tier_new;
    [SerializeField] private UILabel m_label_multiplier;
    [SerializeField] private UILabel m_label_multiplier_delta;
    [SerializeField] private UILabel m_label_price;

    [SerializeField] private UITweener[] m_tweens_tier_new_in;
    [SerializeField] private UITweener[] m_tweens_tier_new_out;
    [SerializeField] private UITweener[] m_tweens_multiplier;

    [SerializeField] private float m_multiplier_delay;

    /// <summary>
    /// Set by purchase and cleared by purchase_coroutine; while it is set, refresh leaves the tier
    /// and multiplier labels unchanged so the animation can update them.
    /// </summary>
    protected bool m_was_purchased;

    protected ProductShopMidasTap m_product;

    public static event System.Action on_purchase_click_event;

    #region Methods
    public void on_purchase_click()
    {
        if (!PlayerResourceManager.has_amount(m_product.Price))
        {
            PopupManager.show<PopupNotEnoughCurrency>(m_product.Price, UIShowSource.PopupMidasTapButtonBuy);

            return;
        }

        if (m_product.Price.Amount >= ABVariables.SHOP_CONFIRM_THRESHOLD.Value)
        {
            PopupManager.show<PopupConfirmationPremium>(m_product.ConfirmTitle, m_product.ConfirmDescription00, m_product.ConfirmDescription01, UIShowSource.PopupMidasTapButtonBuy);
            // The purchase runs only if the confirmation popup invokes OnConfirm, and the
            // animation is not started here.
            PopupConfirmationPremium.OnConfirm = purchase;
        }
        else
        {
            purchase();

            StartCoroutine(purchase_coroutine());
        }
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        m_product = ProductManager.get_product(ProductShop.Variant.MidasTap) as ProductShopMidasTap;

        NGUITools.SetActive(m_display_tier_new, false);

        refresh();
    }

    protected override void on_show_tweens_complete()
    {
        base.on_show_tweens_complete();

        if (m_was_purchased)
        {
            StartCoroutine(purchase_coroutine());
        }
    }

    protected override void purchase()
    {
        m_product.finalize_purchase(ProductSource.Interstitial, false);

        m_was_purchased = true;

        refresh();

        if (on_purchase_click_event != null)
        {
            on_purchase_click_event();
        }
    }

    private void refresh()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // True once the current tier has reached MidasTierMax; it disables the purchase button and
        // shows the maxed-out display.
        bool isAvailable = TapManager.MidasTierCurrent >= TapManager.MidasTierMax;

        m_button_purchase.IsAvailable = !isAvailable;

        NGUITools.SetActive(m_display_maxed_out, isAvailable);
        // A negative MidasTierCurrent means no tier is owned yet, which shows the buy display
        // instead of the upgrade display.
        NGUITools.SetActive(m_display_buy, isAvailable || TapManager.MidasTierCurrent < 0);
        NGUITools.SetActive(m_display_upgrade, !isAvailable && !(TapManager.MidasTierCurrent < 0));

        // Price
        double price = TapManager.get_midas_tap_price(TapManager.MidasTierNext);

        UIHelper.set_value(m_label_price, price);

        if (!m_was_purchased)
        {
            // Tier.
            int tier_current = TapManager.MidasTierCurrent >= 0 ? TapManager.MidasTierCurrent : 0;

            UIHelper.set_loc(m_label_tier, "LABEL_LVL", tier_current + 1);

            // Multiplier.
            double multiplier_current = TapManager.MidasTierCurrent >= 0 ? TapManager.MidasTapCoefficient: TapManager.MidasTapCoefficientNext;

            UIHelper.set_loc(m_label_multiplier, "LABEL_MIDAS_TAP_COEFFICIENT", StringDefinitions.double_to_string(multiplier_current));

            double multiplier_delta = TapManager.MidasTapCoefficientNext - TapManager.MidasTapCoefficient;

            // The cast truncates the delta, so 2.7 shows as +2.
            UIHelper.set_value(m_label_multiplier_delta, string.Format("+{0}", (int)multiplier_delta));
        }
    }

    private IEnumerator purchase_coroutine()
    {
        // Cleared first so a later on_show_tweens_complete does not replay the animation.
        m_was_purchased = false;

        NGUITools.SetActive(m_display_tier_new, true);

        UIHelper.set_loc(m_label_tier_new, "LABEL_LVL", TapManager.MidasTierCurrent + 1);

        if (TapManager.MidasTierCurrent < TapManager.MidasTierMax)
        {
            double multiplier_delta = TapManager.MidasTapCoefficientNext - TapManager.MidasTapCoefficient;

            UIHelper.set_value(m_label_multiplier_delta, multiplier_delta, 1);
        }

        UIHelper.play(m_tweens_multiplier, true);
        UITweener final_tween = UIHelper.play(m_tweens_tier_new_in, true);

        // The multiplier label changes m_multiplier_delay seconds in, the tier label changes when
        // the final tier-in tween ends, and then the tier-out tweens play.
        yield return new WaitForSeconds(m_multiplier_delay);

        UIHelper.set_loc(m_label_multiplier, "LABEL_MIDAS_TAP_COEFFICIENT", StringDefinitions.double_to_string(TapManager.MidasTapCoefficient));

        yield return new WaitForSeconds(UIHelper.get_duration(final_tween) - m_multiplier_delay);

        UIHelper.set_loc(m_label_tier, "LABEL_LVL", TapManager.MidasTierCurrent + 1);

        UIHelper.play(m_tweens_tier_new_out, true);
    }
    #endregion
}
