using UnityEngine;

/// <summary>
/// ProductIAPSubscription is an on-going currency reward product configured via Apple iTunes or Google Play.
/// </summary>
[System.Serializable]
public class ProductIAPSubscription : ProductIAP
{
  /// <summary>
  /// Values to represent the first (and any subsequent, if we ever have more than one) subscription product variant.
  /// </summary>
  public enum Variant
  {
    Invalid    = -1,
    CurrencyPremiumA = 0
  };

  #region Serialized to Inspector - & these errors just mean the compiler doesn't see the usage but Unity does

  /// <summary>
  /// The variant of the subscription. We may have more than one returning currency subscription, but if not this doesn't need to change.
  /// </summary>
  [SerializeField]
  private ProductIAPSubscription.Variant m_variant = Variant.Invalid;

  #endregion

  /// <summary>
  /// Gets whether or not the product is available based on the a/b var setting.
  /// Note that this doesn't consider player latency with the a/b api. In that case
  /// the subscriptions available method would return the variant that hasn't yet been confirmed from the api server.
  /// </summary>
  public bool IsAvailable
  {
    get
    {
      switch (this.m_variant)
      {
        case Variant.CurrencyPremiumA:
          // Both conditions must hold. The subscription flag must be on, and a level equal to the
          // required level counts as reached.
          return (ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_ENABLED.Value &&
                  PlayerManager.Level >= ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_REQUIRED_LEVEL.Value);
      }

      // Invalid and any unhandled variant are never available.
      return false;
    }
  }

  /// <summary>
  /// Gets the configured variant of the product.
  /// </summary>
  public ProductIAPSubscription.Variant ProductVariant
  {
    get { return this.m_variant; }
  }

  /// <summary>
  /// Gets the resource type of this IAP based on the derived variant.
  /// </summary>
  public override PlayerResourceType PlayerResourceType
  {
    get
    {
      switch (this.m_variant)
      {
        case Variant.CurrencyPremiumA:
          return PlayerResourceType.CurrencyPremium;
      }

      // An unhandled variant has no resource type, so it reports Invalid.
      return PlayerResourceType.Invalid;
    }
  }

  /// <summary>
  /// Gets the offer key, which should mirror essential information in configuration
  /// elements (eg CurrencyPremiumTenK), but only when absolutely necessary.
  /// </summary>
  protected override string OfferKey
  {
    get
    {
      switch (this.m_variant)
      {
        case Variant.CurrencyPremiumA:
          // The key is the enum name of CurrencyPremium. OfferName appends "SubscriptionA" to it.
          return PlayerResourceType.CurrencyPremium.ToString();
      }

      // An unhandled variant gets an empty key, and OfferName gets an empty string as well.
      return string.Empty;
    }
  }

  /// <summary>
  /// Gets the offer name for reporting (Tap Joy aside) in analytics.
  /// </summary>
  protected override string OfferName
  {
    get
    {
      switch (this.m_variant)
      {
        case Variant.CurrencyPremiumA:
          return this.OfferKey + "SubscriptionA";
      }

      return string.Empty;
    }
  }

  /// <summary>
  /// Gets the sale name of the product which is used in analytics.
  /// </summary>
  protected override string SaleName
  {
    // Subscriptions always report an empty sale name.
    get { return string.Empty; }
  }

  /// <summary>
  /// Starts the subscription system upon successful purchase, and calls the base on_successful_purchase.
  /// </summary>
  protected override void on_purchase_successful()
  {
    switch (this.m_variant)
    {
      case Variant.CurrencyPremiumA:
        // The subscription starts before the base purchase handling runs.
        CurrencyPremiumSubscription.start();
        break;
    }

    try
    {
      base.on_purchase_successful();
    }
    catch (System.Exception)
    {
    }
  }
}
