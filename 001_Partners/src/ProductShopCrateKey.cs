/// <summary>
/// A shop product that sells crate keys for premium currency. It is offered only when Facebook
/// rewards are available and an AB flag is on. Price and amount come from AB lists indexed by
/// ProductVariant minus 30, and fall back to zero when out of range. A purchase charges the price,
/// adds keys unless it is a gift, then runs base finalization.
/// </summary>
public class ProductShopCrateKey : ProductShop {
  public override bool IsAvailable {
    get {
      return FacebookRewardManager.IsAvailable && ABVariables.SOCIAL_CRATE_KEY_PRODUCT_AVAILABLE.Value;
    }
  }

  public override LineageType LineageType {
    get {
      return LineageType.Invalid;
    }
  }

  public override PlayerResourceChangeData Price {
    get {
      int price;
      {
        price = 0;
        int index;
        {
          // Example: variant 31 gives index 1, so the price is SHOP_CRATE_KEY_PRICE[1]. A variant
          // below 30 gives a negative index and a price of 0.
          index = (((int)(this.ProductVariant - 30)));
          if (ListExtensions.is_index_valid(ABVariables.SHOP_CRATE_KEY_PRICE, index)) {
            price = ABVariables.SHOP_CRATE_KEY_PRICE[index].Value;
          }
        }
      }
      return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, (((double)(price))));
    }
  }

  public override string ConfirmDescription00 {
    get {
      // Uses m_display_name_localized, so localize_strings must run first for the name to appear.
      return Localization.Format("DESCRIPTION_CONFIRM_PURCHASE", m_display_name_localized, StringDefinitions.build_string(this.Price, 0, 2, true));
    }
  }

  public override string ConfirmDescription01 {
    get {
      return string.Empty;
    }
  }

  public override double Amount {
    get {
      int index;
      {
        index = (((int)(this.ProductVariant - 30)));
        if (ListExtensions.is_index_valid(ABVariables.SHOP_CRATE_KEY_AMOUNT, index)) {
          return ABVariables.SHOP_CRATE_KEY_AMOUNT[index].Value;
        }
      }
      return 0d;
    }
  }
  public override PlayerResourceType PlayerResourceType {
    get {
      return PlayerResourceType.CrateKey;
    }
  }

  public override void finalize_purchase(ProductSource source, bool is_gift = false) {
    bool finalize_success;
    {
      finalize_success = finalize_purchase_price(source, is_gift);
    }
    // If charging the price fails, no keys are added and base finalization is skipped.
    if (!finalize_success) {
      return;
    }
    // Gifts get no keys from this method; only base finalization runs for them.
    if (!is_gift) {
      PlayerResourceManager.add_amount(PlayerResourceType.CrateKey, Amount, transpose_source(source));
    }
    base.finalize_purchase(source, is_gift);
  }

  public override void localize_strings() {
    double amount;
    {
      amount = Amount;
    }
    this.m_display_name_localized = StringDefinitions.build_string(PlayerResourceType.CrateKey, amount, 0, 2, true);
    this.m_confirm_title = Localization.Format("TITLE_CONFIRM_PURCHASE", amount);
  }
}
