/*
 * Sells the next Midas tap tier for premium currency. Amount, price and title all read
 * TapManager.MidasTierNext, so they move up after each purchase. There is no resource grant, the
 * type being Invalid. Buying raises the active lineage's Midas tier instead.
 */
using UnityEngine;

public class ProductShopMidasTap : ProductShop
{
    //--------------------------------------------------------------------------
    #region Properties
    
    public override double Amount
    {
        get { return TapManager.get_midas_tap_coefficient(TapManager.MidasTierNext); }
    }

    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.Invalid; } }

    public override PlayerResourceChangeData Price
    {
        get
        {
            double cost = TapManager.get_midas_tap_price(TapManager.MidasTierNext);
            return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, cost);
        }
    }

    public override string ConfirmDescription00
    {
        get { return Localization.Format(StringDefinitions.build_key("DESCRIPTION_CONFIRM_PURCHASE_MIDAS_TAP_00", KingdomManager.ActiveLineage), StringDefinitions.build_string(Price)); }
    }

    public override string ConfirmDescription01
    {
        get { return Localization.Format(StringDefinitions.build_key("DESCRIPTION_CONFIRM_PURCHASE_MIDAS_TAP_01", KingdomManager.ActiveLineage), TapManager.MidasTapCoefficientNext); }
    }

    public override string ConfirmTitle
    {
        // The tier index is shown counting from one. Example: MidasTierNext 0 is shown as "1".
        get { return Localization.Format(StringDefinitions.build_key("TITLE_CONFIRM_MIDAS_TAP", KingdomManager.ActiveLineage), (TapManager.MidasTierNext + 1).ToString()); }
    }

    #endregion Properties

    //--------------------------------------------------------------------------
    #region Instance methods

    public override void finalize_purchase(ProductSource source, bool is_gift = false)
    {
        // If the price step fails, the tier does not change.
        if (!finalize_purchase_price(source, is_gift))
        {
            return;
        }

        // There is no gift check here, so gifted purchases also raise the tier.
        TapManager.increment_midas_tier(KingdomManager.ActiveLineage);

        base.finalize_purchase(source, is_gift);
    }

    public override void localize_strings()
    {
        m_display_name_localized = Localization.Get(StringDefinitions.build_key("DISPLAY_NAME_PRODUCT_MIDAS_TAP", KingdomManager.ActiveLineage));
    }

    #endregion Instance methods
}
