/*
 * Sells a number of days' worth of the active kingdom's soft currency for premium currency. Amount
 * is the maximum income per second, without timed bonuses, multiplied by m_days and the 86400
 * seconds in a day. Price comes from the SHOP_CURRENCY_SOFT_PRICE table. Display and confirm text
 * pick the A, B or C key to match KingdomManager.ActiveCurrencySoft. On purchase the price is
 * settled first, then the currency is granted unless it is a gift.
 */
using UnityEngine;

public class ProductShopCurrencySoft : ProductShop
{
    [SerializeField]
    private int m_days;

    //--------------------------------------------------------------------------
    #region Properties

    public override PlayerResourceChangeData Price
    {
        get
        {
            int cost = 0;
            // Variant values start the table at 10, so variant 12 reads index 2. An index the
            // table rejects leaves the price at 0.
            int offset = (int)ProductVariant - 10;
            if (ABVariables.SHOP_CURRENCY_SOFT_PRICE.is_index_valid(offset))
            {
                cost = ABVariables.SHOP_CURRENCY_SOFT_PRICE[offset].Value;
            }
            return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, (double)cost);
        }
    }

    public override string ConfirmDescription00
    {
        get
        {
            // Picks singular or plural wording. Example: m_days 1 uses LABEL_DAY, 3 uses
            // LABEL_DAY_PLURAL.
            string days_text = Localization.Format(m_days == 1 ? "LABEL_DAY" : "LABEL_DAY_PLURAL", m_days);

            string key = "DESCRIPTION_CONFIRM_PURCHASE_CURRENCY_SOFT_A";
            // Currency A's key is the default for any type that is neither B nor C.
            switch (PlayerResourceType)
            {
            case PlayerResourceType.CurrencySoftB:
                key = "DESCRIPTION_CONFIRM_PURCHASE_CURRENCY_SOFT_B";
                break;
            case PlayerResourceType.CurrencySoftC:
                key = "DESCRIPTION_CONFIRM_PURCHASE_CURRENCY_SOFT_C";
                break;
            }

            return Localization.Format(key, days_text, StringDefinitions.build_string(Price));
        }
    }

    public override string ConfirmDescription01
    {
        get
        {
            string amount = StringDefinitions.build_string(PlayerResourceType, Amount);
            return Localization.Format("DESCRIPTION_CONFIRM_PURCHASE_DAYS_CURRENCY_SOFT", amount);
        }
    }

    public override double Amount
    {
        get
        {
            // Computed on each read, so it follows current income. Example: 2.5 per second for 3
            // days gives 648000.
            return BuildingManager.MaxIncomePerSecondNoTimedBonus * m_days * 86400.0;
        }
    }

    public override PlayerResourceType PlayerResourceType { get { return KingdomManager.ActiveCurrencySoft; } }

    #endregion Properties

    //--------------------------------------------------------------------------
    #region Instance methods

    public override void finalize_purchase(ProductSource source, bool is_gift = false)
    {
        // If settling the price fails, nothing is granted and base.finalize_purchase is skipped.
        if (!finalize_purchase_price(source, is_gift))
        {
            return;
        }

        // Gifts skip the grant here, but the base finalize still runs.
        if (!is_gift)
        {
            PlayerResourceManager.add_amount(PlayerResourceType, Amount, transpose_source(source));
        }

        base.finalize_purchase(source, is_gift);
    }

    public override void localize_strings()
    {
        string days_text = Localization.Format(m_days == 1 ? "LABEL_DAY" : "LABEL_DAY_PLURAL", m_days);

        string key = "DISPLAY_NAME_PRODUCT_CURRENCY_SOFT_A";
        switch (PlayerResourceType)
        {
        case PlayerResourceType.CurrencySoftB:
            key = "DISPLAY_NAME_PRODUCT_CURRENCY_SOFT_B";
            break;
        case PlayerResourceType.CurrencySoftC:
            key = "DISPLAY_NAME_PRODUCT_CURRENCY_SOFT_C";
            break;
        }

        // The confirm title wraps the display name, so it must be built after it.
        m_display_name_localized = Localization.Format(key, days_text);
        m_confirm_title = Localization.Format("TITLE_CONFIRM_PURCHASE", m_display_name_localized);
    }

    #endregion Instance methods
}
