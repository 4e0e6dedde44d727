/*
 * Sells a fixed m_amount of the active lineage's income-multiplier resource for premium currency.
 * Availability is a purchase ladder: variants one and two are always offered. Three to five open
 * once one or two was bought. Six to eight open once any of three to five was bought. Every later
 * variant needs the enum value just before it purchased. Price comes from
 * SHOP_GLOBAL_PROFIT_PRICE, and all text keys are built from KingdomManager.ActiveLineage, so one
 * product serves every lineage.
 */
using UnityEngine;

public class ProductShopIncomeMultiplier : ProductShop
{
    [SerializeField]
    private double m_amount;

    //--------------------------------------------------------------------------
    #region Properties

    public override bool IsAvailable
    {
        get
        {
            switch (ProductVariant)
            {
            case ProductShop.Variant.IncomeMultiplierOne:
            case ProductShop.Variant.IncomeMultiplierTwo:
                return true;

            case ProductShop.Variant.IncomeMultiplierThree:
            case ProductShop.Variant.IncomeMultiplierFour:
            case ProductShop.Variant.IncomeMultiplierFive:
                return ProductManager.get_product(ProductShop.Variant.IncomeMultiplierOne).NumPurchases > 0 ||
                       ProductManager.get_product(ProductShop.Variant.IncomeMultiplierTwo).NumPurchases > 0;

            case ProductShop.Variant.IncomeMultiplierSix:
            case ProductShop.Variant.IncomeMultiplierSeven:
            case ProductShop.Variant.IncomeMultiplierEight:
                return ProductManager.get_product(ProductShop.Variant.IncomeMultiplierThree).NumPurchases > 0 ||
                       ProductManager.get_product(ProductShop.Variant.IncomeMultiplierFour).NumPurchases > 0 ||
                       ProductManager.get_product(ProductShop.Variant.IncomeMultiplierFive).NumPurchases > 0;

            default:
                // The prerequisite is the variant whose enum value is one lower, so a variant with
                // value N unlocks after N-1 has a purchase.
                return ProductManager.get_product((ProductShop.Variant)((int)ProductVariant - 1)).NumPurchases > 0;
            }
        }
    }

    public override double Amount
    {
        get { return m_amount; }
    }

    /// <summary>
    /// The granted resource type depends on the active lineage, looked up in INCOME_MULTIPLIER.
    /// </summary>
    public override PlayerResourceType PlayerResourceType { get { return KingdomManager.INCOME_MULTIPLIER[KingdomManager.ActiveLineage]; } }

    public override PlayerResourceChangeData Price
    {
        get
        {
            int cost = 0;
            // Variant values start the table at 20. An index the table rejects makes the price 0.
            int offset = (int)ProductVariant - 20;
            if (ABVariables.SHOP_GLOBAL_PROFIT_PRICE.is_index_valid(offset))
            {
                cost = ABVariables.SHOP_GLOBAL_PROFIT_PRICE[offset].Value;
            }
            return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, (double)cost);
        }
    }

    public override string ConfirmDescription00
    {
        get
        {
            string amount = StringDefinitions.build_string(PlayerResourceType, m_amount);
            string key = StringDefinitions.build_key("DESCRIPTION_CONFIRM_PURCHASE_INCOME_MULTIPLIER_00", KingdomManager.ActiveLineage);

            return Localization.Format(key, amount, StringDefinitions.build_string(Price));
        }
    }

    public override string ConfirmDescription01
    {
        get
        {
            double existing_resource = PlayerResourceManager.get_amount(PlayerResourceType);
            // Previews the total after purchase; the existing amount is added only when above 1.0.
            // Example: m_amount 2 with 3 owned shows 5, with 1 owned it shows 2.
            double new_amount = m_amount + (existing_resource > 1.0 ? existing_resource : 0.0);
            string amount = StringDefinitions.build_string(PlayerResourceType, new_amount);
            string key = StringDefinitions.build_key("DESCRIPTION_CONFIRM_PURCHASE_INCOME_MULTIPLIER_01", KingdomManager.ActiveLineage);

            return Localization.Format(key, amount);
        }
    }

    #endregion Properties

    //--------------------------------------------------------------------------
    #region Instance methods

    public override void finalize_purchase(ProductSource source, bool is_gift = false)
    {
        // A failed price step stops the purchase before any multiplier is added.
        if (!finalize_purchase_price(source, is_gift))
        {
            return;
        }

        // Gifts do not add m_amount here, but the base finalize still runs.
        if (!is_gift)
        {
            PlayerResourceManager.add_amount(PlayerResourceType, m_amount, transpose_source(source));
        }

        base.finalize_purchase(source, is_gift);
    }

    public override void localize_strings()
    {
        m_display_name_localized = Localization.Format(StringDefinitions.build_key("DISPLAY_NAME_PRODUCT_INCOME_MULTIPLIER", KingdomManager.ActiveLineage), m_amount);
        m_confirm_title = Localization.Format(StringDefinitions.build_key("TITLE_CONFIRM_PRODUCT_INCOME_MULTIPLIER", KingdomManager.ActiveLineage), m_amount);
    }

    #endregion Instance methods
}
