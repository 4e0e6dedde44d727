/*
 * Serialized perk definition holding a perk type, optional kingdom, franchise category, franchise
 * type and tier targets, and a base value; Invalid on a target means that target is not
 * restricted. Static helpers sort perk types into additive, reduction and tap groups and map
 * crate-key rewards to perk types. is_relevant matches a perk against a kingdom, franchise and
 * tier context, and editor_validate normalizes the tier before building the editor label.
 * Subclasses supply the lineage, which SpriteName checks after the other targets.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class PerkBase : DefinitionBase
{
    public const string SPRITE_GLOBAL = "IconUniversal";

    [SerializeField]
    protected PerkType m_perk_type = PerkType.Invalid;

    [SerializeField]
    protected KingdomType m_kingdom_type = KingdomType.Invalid;

    [SerializeField]
    protected FranchiseCategory m_franchise_category = FranchiseCategory.Invalid;

    [SerializeField]
    protected FranchiseType m_franchise_type = FranchiseType.Invalid;

    [SerializeField]
    protected TierType m_tier_type = TierType.Invalid;

    /// <summary>
    /// Base value; AdvisorPerk returns it when a level has no per-level entry.
    /// </summary>
    [SerializeField]
    protected double m_value;

    public PerkType PerkType
    {
        get { return m_perk_type; }
    }

    public KingdomType KingdomType
    {
        get { return m_kingdom_type; }
    }

    public FranchiseCategory FranchiseCategory
    {
        get { return m_franchise_category; }
    }

    public FranchiseType FranchiseType
    {
        get { return m_franchise_type; }
    }

    public TierType TierType
    {
        get { return m_tier_type; }
    }

    public double Value
    {
        get { return m_value; }
    }

    /// <summary>
    /// Sum of the four target enum values, so perks with different targets can share a weight;
    /// assignments are ignored.
    /// </summary>
    public override int SortWeight
    {
        get { return (int)m_perk_type + (int)m_kingdom_type + (int)m_franchise_category + (int)m_franchise_type; }
        set { }
    }

    // Returns the name of the Sprite associated with this perk
    public string SpriteName
    {
        get
        {
            // Checks targets from most to least specific: category, franchise type, kingdom and
            // lineage, then the universal icon.
            if (this.FranchiseCategory != FranchiseCategory.Invalid)
            {
                return BuildingManager.get_sprite_for_franchise_category(this.FranchiseCategory);
            }
            else if (this.FranchiseType != FranchiseType.Invalid)
            {
                return BuildingManager.get_sprite_for_franchise_type(this.FranchiseType);
            }
            else if (this.KingdomType != KingdomType.Invalid)
            {
                return KingdomManager.get_kingdom_sprite_name(this.KingdomType);
            }
            else if (this.LineageType != LineageType.Invalid)
            {
                return KingdomManager.get_lineage_sprite_name(this.LineageType);
            }
            else
            {
                return SPRITE_GLOBAL;
            }
        }
    }

    public bool IsAddative
    {
        get { return is_additive(m_perk_type); }
    }

    public bool IsReduction
    {
        get { return is_reduction(m_perk_type); }
    }

    public bool IsTapPerk
    {
        get { return is_tap_perk(m_perk_type); }
    }

    public abstract LineageType LineageType
    {
        get;
        set;
    }

    #region Static
    /// <summary>
    /// Together with is_reduction, this covers exactly the perk types that AdvisorPerk.IsPercent
    /// shows as percentages.
    /// </summary>
    public static bool is_additive(PerkType perk_type)
    {
        switch (perk_type)
        {
            case PerkType.PrestigePotency:
            case PerkType.CurrencyPrestigePotency:
            case PerkType.AdvisorPassiveBonus:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The cost, price and requirement perk types.
    /// </summary>
    public static bool is_reduction(PerkType perk_type)
    {
        switch (perk_type)
        {
            case PerkType.MilestoneCost:
            case PerkType.GoldEmpireMilestoneCost:
            case PerkType.GoldEmpireProductPrice:
            case PerkType.PerkCost:
            case PerkType.RewardCrateProductPrice:
            case PerkType.GachaProductPrice:
            case PerkType.PerkRequirement:
            case PerkType.UpgradeCost:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The seven tap-related perk types.
    /// </summary>
    public static bool is_tap_perk(PerkType perk_type)
    {
        switch (perk_type)
        {
            case PerkType.TapIncome:
            case PerkType.TapCritPotency:
            case PerkType.TapCritFrequency:
            case PerkType.TapPremiumFrequency:
            case PerkType.TapCrateKeyFrequency:
            case PerkType.TapGoldEmpireFrequency:
            case PerkType.TapFestivalFrequency:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Only crate-key rewards map to a perk type: festival currencies give
    /// RewardCrateCurrencyFestival, gold empire currency gives RewardCrateCurrencyGoldEmpire, and
    /// any other source or resource gives Invalid.
    /// </summary>
    public static PerkType get_perk_type(RewardSouce source, PlayerResourceType player_resource_type)
    {
        if (source != RewardSouce.CrateKey)
        {
            return PerkType.Invalid;
        }
        if (PlayerResourceManager.is_currency_festival(player_resource_type))
        {
            return PerkType.RewardCrateCurrencyFestival;
        }
        else if (player_resource_type == PlayerResourceType.CurrencyGoldEmpire)
        {
            return PerkType.RewardCrateCurrencyGoldEmpire;
        }
        else
        {
            return PerkType.Invalid;
        }
    }
    #endregion

    /// <summary>
    /// Runs clamp_tier_type first so that saved data keeps a tier only on tier-based perk types.
    /// Example: an Income perk with no targets is labelled "Income []"; any targets that are set
    /// appear inside the brackets with no separator.
    /// </summary>
    public override void editor_validate()
    {
        clamp_tier_type();
        m_editor_display_name = String.Format("{0} [{1}{2}{3}]", m_perk_type, m_kingdom_type != KingdomType.Invalid ? m_kingdom_type.ToString() : String.Empty, m_franchise_category != FranchiseCategory.Invalid ? m_franchise_category.ToString() : String.Empty, m_franchise_type != FranchiseType.Invalid ? m_franchise_type.ToString() : String.Empty);
    }

    /// <summary>
    /// Each target set on this perk must equal the context, while Invalid targets match anything;
    /// the tier must match exactly, so an untiered perk only matches tier_type Invalid. A null
    /// franchise_definition leaves category and type Invalid, so any franchise-targeted perk fails.
    /// Example: a kingdom-only perk matches every franchise in that kingdom but nothing in another
    /// kingdom.
    /// </summary>
    public bool is_relevant(KingdomType kingdom, BuildingDefinitionFranchise franchise_definition = null, TierType tier_type = TierType.Invalid)
    {
        FranchiseCategory franchise_category = FranchiseCategory.Invalid;
        FranchiseType franchise_type = FranchiseType.Invalid;

        if (franchise_definition != null)
        {
            franchise_category = franchise_definition.FranchiseCategory;
            franchise_type = franchise_definition.FranchiseType;
        }

        if (this.FranchiseCategory != FranchiseCategory.Invalid && this.FranchiseCategory != franchise_category)
        {
            return false;
        }
        else if (this.FranchiseType != FranchiseType.Invalid && this.FranchiseType != franchise_type)
        {
            return false;
        }
        else if (this.KingdomType != KingdomType.Invalid && this.KingdomType != kingdom)
        {
            return false;
        }
        else
        {
            return m_tier_type == tier_type;
        }
    }

    /// <summary>
    /// Adds a perk type check before the target match.
    /// </summary>
    public bool is_relevant(PerkType perk_type, KingdomType kingdom, BuildingDefinitionFranchise franchise_definition, TierType tier_type = TierType.Invalid)
    {
        if (perk_type != this.PerkType)
        {
            return false;
        }
        return is_relevant(kingdom, franchise_definition, tier_type);
    }

    /// <summary>
    /// Crate and gacha price perk types keep Bronze, Silver, Gold or Global and fall back to Bronze
    /// otherwise; every other perk type is forced to Invalid, so is_relevant only matches it when
    /// no tier is given.
    /// </summary>
    private void clamp_tier_type()
    {
        switch (m_perk_type)
        {
            case PerkType.RewardCrateCurrencyFestival:
            case PerkType.RewardCrateCurrencyGoldEmpire:
            case PerkType.RewardCrateProductPrice:
            case PerkType.GachaProductPrice:
                switch (m_tier_type)
                {
                    case TierType.Bronze:
                    case TierType.Silver:
                    case TierType.Gold:
                    case TierType.Global:
                        return;
                    default:
                        m_tier_type = TierType.Bronze;
                        return;
                }
            default:
                m_tier_type = TierType.Invalid;
                break;
        }
    }
}
