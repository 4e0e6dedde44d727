/*
 * Shows and buys a shop product priced in game currency. refresh fills in the description, decides
 * availability, and shows the lock, maxed and new markers. Midas tap locks at its max tier, and
 * prestige-currency products follow the player's prestige availability. A click marks the product
 * as seen, then routes to one of four outcomes: the Midas popup, a not-enough-currency popup whose
 * callback is purchase, a premium confirmation for expensive premium prices, or a direct purchase.
 * ProductShowSource maps each variant to the tracking source passed to those popups.
 */
using System;
using UnityEngine;

public class WidgetProductShop : WidgetProductBase
{
    [SerializeField]
    protected UILabel m_label_description;
    [SerializeField]
    protected UILabel m_label_timer;
    [SerializeField]
    protected GameObject m_display_lock;
    [SerializeField]
    protected GameObject m_display_maxed;
    [SerializeField]
    protected GameObject m_display_new;

    public static event Action<WidgetProductShop> on_purchase_click_event;

    /// <summary>
    /// Any variant not listed in the switch reports Untracked.
    /// </summary>
    public override UIShowSource ProductShowSource
    {
        get
        {
            switch (Product.ProductVariant)
            {
                case ProductShop.Variant.CurrencyPrestige:
                    return UIShowSource.ScreenShopButtonActivateBizbots;
                case ProductShop.Variant.MidasTap:
                    return UIShowSource.ScreenShopButtonMidasTap;
                case ProductShop.Variant.CurrencySoftOne:
                    return UIShowSource.ScreenShopButtonCurrencySoftOne;
                case ProductShop.Variant.CurrencySoftTwo:
                    return UIShowSource.ScreenShopButtonCurrencySoftTwo;
                case ProductShop.Variant.IncomeMultiplierOne:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierOne;
                case ProductShop.Variant.IncomeMultiplierTwo:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierTwo;
                case ProductShop.Variant.IncomeMultiplierThree:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierThree;
                case ProductShop.Variant.IncomeMultiplierFour:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierFour;
                case ProductShop.Variant.IncomeMultiplierFive:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierFive;
                case ProductShop.Variant.IncomeMultiplierSix:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierSix;
                case ProductShop.Variant.IncomeMultiplierSeven:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierSeven;
                case ProductShop.Variant.IncomeMultiplierEight:
                    return UIShowSource.ScreenShopButtonIncomeMultiplierEight;
                case ProductShop.Variant.AdvisorOne:
                    return UIShowSource.ScreenShopButtonAdvisorOne;
                case ProductShop.Variant.AdvisorTwo:
                    return UIShowSource.ScreenShopButtonAdvisorTwo;
                case ProductShop.Variant.AdvisorThree:
                    return UIShowSource.ScreenShopButtonAdvisorThree;
                case ProductShop.Variant.AdvisorFour:
                    return UIShowSource.ScreenShopButtonAdvisorFour;
                case ProductShop.Variant.AdvisorFive:
                    return UIShowSource.ScreenShopButtonAdvisorFive;
                case ProductShop.Variant.AdvisorSix:
                    return UIShowSource.ScreenShopButtonAdvisorSix;
                default:
                    return UIShowSource.Untracked;
            }
        }
    }

    public ProductShop Product
    {
        get
        {
            return Data as ProductShop;
        }
    }

    public override bool is_product_valid(ProductBase product)
    {
        return product is ProductShop;
    }

    public override void refresh()
    {
        // The base refresh runs first, so the availability rules below override whatever it set.
        base.refresh();
        if (Product == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        if (m_button_purchase != null)
        {
            // Reset to available on every refresh, so a lock from an earlier refresh does not
            // carry over unless a rule below sets it again.
            m_button_purchase.IsAvailable = true;
        }
        UIHelper.set_value(m_label_description, Product, KingdomManager.ActiveLineage);

        if (Product.ProductVariant == ProductShop.Variant.MidasTap)
        {
            // At current tier 5 with a maximum of 5, the product shows as maxed and the button is
            // unavailable.
            bool max_level = TapManager.MidasTierCurrent >= TapManager.MidasTierMax;
            m_button_purchase.IsAvailable = !max_level;
            NGUITools.SetActive(m_display_maxed, max_level);
        }

        if (Product.ProductVariant == ProductShop.Variant.CurrencyPrestige)
        {
            // Products of CurrencyPrestige have a unique rule for availability
            m_button_purchase.IsAvailable = PlayerManager.is_prestige_available(KingdomManager.ActiveLineage, 1);
        }

        // The lock shows when there is no purchase button or the button is unavailable.
        NGUITools.SetActive(m_display_lock, m_button_purchase == null || !m_button_purchase.IsAvailable);
        NGUITools.SetActive(m_display_new, Product.IsNewlyAvailable);
    }

    public override void on_purchase_click()
    {
        // Mark the seen status of the product
        Product.WasAvailable = true;

        // Branch order matters. Midas tap opens its popup whatever the player's funds. A shortfall
        // is checked before the confirmation threshold, so a premium product the player cannot
        // afford goes to the not-enough-currency popup instead.
        if (Product.ProductVariant == ProductShop.Variant.MidasTap)
        {
            PopupManager.show<PopupMidasTap>(UIShowSource.ScreenShopButtonMidasTap);
        }
        else if (!PlayerResourceManager.has_amount(Product.Price))
        {
            PopupManager.show<PopupNotEnoughCurrency>(Product.Price, ProductShowSource);
            // Set after the popup is shown and pointed at purchase, so the popup can finish the
            // buy.
            PopupNotEnoughCurrency.Callback = purchase;
        }
        else if (Product.Price.PlayerResourceType == PlayerResourceType.CurrencyPremium &&
            Product.Price.Amount >= ABVariables.SHOP_CONFIRM_THRESHOLD.Value)
        {
            // Premium prices at or above the threshold need confirmation: with a threshold of 100,
            // a price of exactly 100 is confirmed.
            confirm_purchase(Product.Price);
        }
        else
        {
            purchase();
        }

        // Fires on every branch, including when only a popup was opened.
        if (on_purchase_click_event != null)
        {
            on_purchase_click_event.Invoke(this);
        }
    }

    protected override void confirm_purchase(PlayerResourceChangeData price)
    {
        // The confirmation text comes from the product. Setting OnConfirm to purchase makes
        // confirming complete the buy.
        PopupManager.show<PopupConfirmationPremium>(Product.ConfirmTitle, Product.ConfirmDescription00, Product.ConfirmDescription01, ProductShowSource);
        PopupConfirmationPremium.OnConfirm = purchase;
    }

    protected override void set_price_text()
    {
        ProductShop product = Product;
        if (product == null || product.Price == null)
        {
            return;
        }
        // "N0" formats with group separators and no decimals in the current culture, so 12345.6
        // becomes "12,346" under en-US.
        UIHelper.set_value(m_label_price, product.Price.Amount.ToString("N0"));
    }
}
