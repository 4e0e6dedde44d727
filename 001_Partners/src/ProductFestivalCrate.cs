using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ProductFestivalCrate provides one of any variable randomised reward from a pool
/// for the current festival.
/// </summary>
public class ProductFestivalCrate : ProductStandard
{
  #region Serialized members - these errors just mean the compiler doesn't see the usage but Unity does

  [SerializeField]
  private List<RewardAdvisor> m_advisors;

  [SerializeField]
  private List<RewardPlayerResource> m_rewards;

  #endregion

  // Internal members
  private List<RewardBase> m_all_rewards;

  #region Serialized to Inspector

  /// <summary>
  /// The tier of crate, one of Bronze, Silver, Gold.
  /// This defines the tier of reward to be granted if a gear is output by this product.
  /// </summary>
  [SerializeField]
  private TierType m_tier_type = TierType.Invalid;

  #endregion

  /// <summary>
  /// Gets the tier of crate, one of Bronze, Silver or Gold.
  /// This is serialized from its configuration element file.
  /// </summary>
  public TierType TierType
  {
    get { return this.m_tier_type; }
  }

  /// <summary>
  /// Unity-only method used to keep derived class serialized member variables up-to date with changes to inspector variables.
  /// </summary>
  /// <remarks>Derived method first!</remarks>
  public override void editor_validate()
  {
    this.m_advisors.ForEach(x => { });
    this.m_rewards.ForEach(x => { });
  }

  /// <summary>
  /// Sets up the reward pooled from the set of rewards configured in tabs for this crate.
  /// Must be called after the base (and derived ProductSale) method.
  /// </summary>
  public override void setup()
  {
    base.setup();

    // Any tier other than Bronze, Silver or Gold, including Invalid, is stored as Bronze.
    // Localization and rewards therefore only see those three tiers.
    this.clamp_tier_type();

    // Rebuilt from scratch on each setup call, so repeated setup never duplicates entries.
    // Advisors are added first, then resource rewards.
    this.m_all_rewards = new List<RewardBase>(this.m_advisors.Count + this.m_rewards.Count);
    for (var i = 0; i < this.m_advisors.Count; ++i)
    {
      this.m_all_rewards.Add(this.m_advisors[i]);
    }
    for (var i = 0; i < this.m_rewards.Count; ++i)
    {
      this.m_all_rewards.Add(this.m_rewards[i]);
    }
  }

  /// <summary>
  /// Refreshes the localized name from crate tier and active festival.
  /// </summary>
  public override void localize_strings()
  {
    this.m_display_name_localized =
      Localization.Format("DISPLAY_NAME_PRODUCT_FESTIVAL_CRATE",
                          new object[] { StringDefinitions.DISPLAY_NAMES_TIER_TYPE[this.m_tier_type],
                                         StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival] });
  }

  /// <summary>
  /// Pays out this crate, but only if it's currently a valid purchase.
  /// </summary>
  public override void finalize_purchase(ProductSource source, bool is_gift = false)
  {
    // When the price step fails, nothing is paid out and the base payout is skipped.
    if (!this.finalize_purchase_price(source, is_gift))
    {
      return;
    }

    base.finalize_purchase(source, is_gift);
  }

  /// <summary>
  /// Gets a random reward from the set of configured reward elements from this product's config element file.
  /// </summary>
  public RewardBase get_random_reward()
  {
    // A null pick is returned as is, without building.
    RewardBase reward = WeightedObjectHelper.get_random_weighted_entry(this.m_all_rewards);
    if (reward == null)
    {
      return null;
    }

    // The returned reward is the pooled instance itself, built in place, so later picks of the
    // same entry rebuild that same object.
    reward.build(RewardSouce.Festival, true);

    return reward;
  }

  /// <summary>
  /// Keeps m_tier_type within Bronze, Silver and Gold, falling back to Bronze.
  /// </summary>
  private void clamp_tier_type()
  {
    switch(this.m_tier_type)
    {
    case TierType.Bronze:
    case TierType.Silver:
    case TierType.Gold:
      break;
    default:
      this.m_tier_type = TierType.Bronze;
      break;
    }
  }
}
