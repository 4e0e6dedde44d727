using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Variable soft currency product for sale in Gold Empire, the soft currency store.
/// </summary>
public class ProductCurrencyGoldEmpire : ProductStandardPlayerResource
{
  /// <summary>
  /// This is stored in the save file because the cost is based on the number of times
  /// this product has been purchased instead of a quantity owned in the planner in v1.
  /// </summary>
  private static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_NUM_SOFT_PURCHASES = new Dictionary<PlayerResourceType, string>
  {
    { PlayerResourceType.CurrencySoftA, "ProductCurrencyGoldEmpire::NumSoftPurchasesA" },
    { PlayerResourceType.CurrencySoftB, "ProductCurrencyGoldEmpire::NumSoftPurchasesB" },
    { PlayerResourceType.CurrencySoftC, "ProductCurrencyGoldEmpire::NumSoftPurchasesC" }
  };

  /// <summary>
  /// Gets the total number of times the soft currency product has been purchased.
  /// </summary>
  public static int get_num_purchases(LineageType lineage_type)
  {
    // The lineage picks its soft currency, which picks one of the three save keys. A currency
    // missing from that table throws KeyNotFoundException.
    PlayerResourceType resource_type = KingdomManager.CURRENCY_SOFT[lineage_type];
    string save_key = SAVE_KEY_NUM_SOFT_PURCHASES[resource_type];
    // A missing key reads as zero, so a new save starts at the base price and base amount.
    return SaveSystem.get_int(save_key, 0);
  }

  /// <summary>
  /// Gets the premium currency amount for the given variant.
  /// </summary>
  public static double get_variant_premium_amount(ProductStandardPlayerResource.Variant variant)
  {
    // Every variant other than GoldEmpirePremiumOne uses the second multiplier.
    int index = (variant == ProductStandardPlayerResource.Variant.GoldEmpirePremiumOne) ? 0 : 1;
    double multiplier = ABVariables.GOLD_EMPIRE_PRODUCT_PREMIUM_AMOUNT_MULTIPLIER[index].Value;
    // The premium amount follows the soft total: a total of 1000 with a multiplier of 2.5 gives
    // 2500.
    return get_variant_soft_amount() * multiplier;
  }

  /// <summary>
  /// Gets the soft currency amount awarded to the player for purchasing one, summed over all unlocked lineages.
  /// </summary>
  public static double get_variant_soft_amount()
  {
    double reward = 0;
    // Starts at 1, so the first LINEAGE_TYPE entry is never summed. Locked lineages add nothing,
    // and with none unlocked the result is 0.
    for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; i++)
    {
      LineageType lineage_type = EnumList.LINEAGE_TYPE[i];
      if (!KingdomManager.is_lineage_unlocked(lineage_type))
      {
        continue;
      }

      reward += get_variant_soft_amount(lineage_type);
    }

    return reward;
  }

  /// <summary>
  /// Gets the soft currency amount awarded to the player for purchasing one for the given lineage.
  /// </summary>
  public static double get_variant_soft_amount(LineageType lineage_type)
  {
    if (lineage_type == LineageType.Invalid)
    {
      return 0;
    }

    double base_amount = GameHelperTycoon.get_double(ABVariables.GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_BASE, lineage_type);
    double multiplier = GameHelperTycoon.get_float(ABVariables.GOLD_EMPIRE_PRODUCT_SOFT_AMOUNT_MULTIPLIER, lineage_type);
    int num_purchases = ProductCurrencyGoldEmpire.get_num_purchases(lineage_type);
    // The reward grows linearly with purchases: base 500, multiplier 50 and 4 purchases give 700.
    return base_amount + multiplier * num_purchases;
  }

  /// <summary>
  /// Gets the soft currency price for the given lineage.
  /// </summary>
  public static double get_variant_soft_price(LineageType lineage_type, out bool is_affected_by_advisor_perk)
  {
    is_affected_by_advisor_perk = false;
    double base_price = GameHelperTycoon.get_double(ABVariables.GOLD_EMPIRE_PRODUCT_SOFT_PRICE_BASE, lineage_type);
    double multiplier = GameHelperTycoon.get_float(ABVariables.GOLD_EMPIRE_PRODUCT_SOFT_PRICE_MULTIPLIER, lineage_type);
    int num_purchases = ProductCurrencyGoldEmpire.get_num_purchases(lineage_type);
    // The price grows geometrically with purchases: base 100, multiplier 1.5 and 2 purchases give
    // 225.
    base_price *= System.Math.Pow(multiplier, num_purchases);

    double price_reduction = AdvisorManager.get_total_value(PerkType.GoldEmpireProductPrice, KingdomManager.ActiveLineage, KingdomType.Invalid, null, TierType.Invalid);
    // Only a value strictly between 0 and 1 scales the price. With 0, 1 or more the price and the
    // flag stay unchanged. For example, 225 * 0.8 = 180.
    if (price_reduction > 0 && price_reduction < 1)
    {
      base_price *= price_reduction;
      is_affected_by_advisor_perk = true;
    }

    // Rounded up, so a price of 180.2 becomes 181.
    return System.Math.Ceiling(base_price);
  }

  /// <summary>
  /// Recalculates the amount and price of the product for its variant.
  /// </summary>
  public override void refresh()
  {
    bool is_affected_by_advisor_perk = false;
    IsAffectedByAdvisorPerk = false;
    double amount = 0;
    // A variant outside the switch keeps its current price, pays 0 and is priced in premium
    // currency.
    double price = m_price.Amount;
    PlayerResourceType purchase_currency = PlayerResourceType.CurrencyPremium;

    switch (ProductVariant)
    {
      case ProductStandardPlayerResource.Variant.GoldEmpireSoft:
        amount = ProductCurrencyGoldEmpire.get_variant_soft_amount(KingdomManager.ActiveLineage);
        price = ProductCurrencyGoldEmpire.get_variant_soft_price(KingdomManager.ActiveLineage, out is_affected_by_advisor_perk);
        purchase_currency = KingdomManager.ActiveCurrencySoft;
        break;
      case ProductStandardPlayerResource.Variant.GoldEmpirePremiumOne:
        amount = get_variant_premium_amount(ProductStandardPlayerResource.Variant.GoldEmpirePremiumOne);
        price = ABVariables.GOLD_EMPIRE_PRODUCT_PREMIUM_PRICE_ONE.Value;
        break;
      case ProductStandardPlayerResource.Variant.GoldEmpirePremiumTwo:
        amount = ProductCurrencyGoldEmpire.get_variant_premium_amount(ProductStandardPlayerResource.Variant.GoldEmpirePremiumTwo);
        price = ABVariables.GOLD_EMPIRE_PRODUCT_PREMIUM_PRICE_TWO.Value;
        break;
    }

    this.IsAffectedByAdvisorPerk = is_affected_by_advisor_perk;
    this.Amount = new PlayerResourceChangeData(PlayerResourceType.CurrencyGoldEmpire, System.Math.Ceiling(amount));
    this.m_price = new PlayerResourceChangeData(purchase_currency, System.Math.Ceiling(price));

    // Must follow the Amount assignment, because the display name formats Amount.
    this.localize_strings();
  }

  /// <summary>
  /// Pays out the product, increments number of purchases for soft currency offers.
  /// </summary>
  public override void finalize_purchase(ProductSource source, bool is_gift = false)
  {
    // The payout uses the Amount computed before the counter below is incremented.
    base.finalize_purchase(source, is_gift);

    // Premium variants leave the count unchanged. Their amounts still grow, because they scale the
    // soft amount.
    if (this.ProductVariant != ProductStandardPlayerResource.Variant.GoldEmpireSoft)
    {
      return;
    }

    // Only the active lineage's counter advances. Each lineage keeps its own price and reward
    // curve.
    PlayerResourceType resource_type = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
    string save_key = SAVE_KEY_NUM_SOFT_PURCHASES[resource_type];
    int num_purchases = SaveSystem.get_int(save_key, 0);
    SaveSystem.set_int(save_key, num_purchases + 1);
  }

  /// <summary>
  /// Refreshes the localized name of the product.
  /// </summary>
  public override void localize_strings()
  {
    this.m_display_name_localized = Localization.Format("DISPLAY_NAME_PRODUCT_CURRENCY_GOLD_EMPIRE", new System.Object[] { this.Amount.Amount });
  }
}
