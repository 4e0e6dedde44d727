/*
 * Advisor perk definition that adds per-level values to the shared perk fields and turns them into
 * display text. Localized descriptions are built in two passes: get_description(string) or its
 * verbose twin fills every named slot but leaves the value as a literal "{0}", and the level
 * overloads then substitute the value string from get_value_string. The key and arguments used
 * depend on the first target found: a player resource name, then franchise category, franchise
 * type, kingdom, and finally tier through get_description_aux. compare_by_target orders perks by
 * these same targets, and UniqueID joins them into a cached key.
 */
using System;
using UnityEngine;

[Serializable]
public class AdvisorPerk : PerkBase
{
    // Derived values
    private string m_unique_id;
    /// <summary>
    /// Set at runtime through LineageType; while it is Invalid, get_player_resource_string resolves
    /// currency names from the active lineage instead.
    /// </summary>
    private LineageType m_lineage_type = LineageType.Invalid;

    [SerializeField]
    protected double[] m_level_values;

    /// <summary>
    /// Perk types whose values are shown as percentages with no decimals; every other type uses the
    /// plain two-decimal number format in get_value_string.
    /// </summary>
    public bool IsPercent
    {
        get
        {
            switch (this.PerkType)
            {
                case PerkType.UpgradeCost:
                case PerkType.PrestigePotency:
                case PerkType.MilestoneCost:
                case PerkType.CurrencyPrestigePotency:
                case PerkType.AdvisorPassiveBonus:
                case PerkType.GoldEmpireMilestoneCost:
                case PerkType.GoldEmpireProductPrice:
                case PerkType.PerkCost:
                case PerkType.RewardCrateProductPrice:
                case PerkType.GachaProductPrice:
                case PerkType.PerkRequirement:
                    return true;
                default:
                    return false;
            }
        }
    }

    public override string UniqueID
    {
        get
        {
            // Built lazily because the string depends only on serialized enums. Example: a perk
            // with a kingdom and no franchise targets yields the perk type name followed directly
            // by the kingdom name, with no separator. Tier and lineage are not part of the id.
            if (String.IsNullOrEmpty(m_unique_id))
            {
                m_unique_id = EnumCache.PERK_TYPE[m_perk_type];
                if (m_kingdom_type != KingdomType.Invalid)
                {
                    m_unique_id += EnumCache.KINGDOM_TYPE[m_kingdom_type];
                }
                if (m_franchise_category != FranchiseCategory.Invalid)
                {
                    m_unique_id += EnumCache.FRANCHISE_CATEGORY[m_franchise_category];
                }
                if (m_franchise_type != FranchiseType.Invalid)
                {
                    m_unique_id += EnumCache.FRANCHISE_TYPE[m_franchise_type];
                }
            }
            return m_unique_id;
        }
    }

    public override LineageType LineageType
    {
        get { return m_lineage_type; }
        set { m_lineage_type = value; }
    }

    #region Static
    /// <summary>
    /// Display ranking of perk types; a type's index in this array is its rank, with Invalid first.
    /// </summary>
    public static readonly PerkType[] SORT_ORDER_PERK_TYPE = new PerkType[]
    {
        PerkType.Invalid,
        PerkType.Income,
        PerkType.Maturation,
        PerkType.MilestoneCost,
        PerkType.UpgradeCost,
        PerkType.TapIncome,
        PerkType.TapCritFrequency,
        PerkType.TapCritPotency,
        PerkType.TapPremiumFrequency,
        PerkType.PrestigePotency,
        PerkType.CurrencyPrestigePotency,
        PerkType.AdvisorPassiveBonus,
        PerkType.LuckyEventPotency,
        PerkType.GoldEmpireProductPrice,
        PerkType.GoldEmpireMilestoneCost,
        PerkType.PerkCost,
        PerkType.PerkRequirement,
        PerkType.TapCrateKeyFrequency,
        PerkType.TapGoldEmpireFrequency,
        PerkType.TapFestivalFrequency,
        PerkType.RewardCrateCurrencyFestival,
        PerkType.RewardCrateCurrencyGoldEmpire,
        PerkType.RewardCrateProductPrice,
        PerkType.GachaProductPrice
    };

    /// <summary>
    /// Rank used by compare_by_target; Invalid is at index 0, so perks with no category sort ahead
    /// of every listed category.
    /// </summary>
    public static readonly FranchiseCategory[] SORT_ORDER_FRANCHISE_CATEGORY = new FranchiseCategory[]
    {
        FranchiseCategory.Invalid,
        FranchiseCategory.Industrial,
        FranchiseCategory.Commerce,
        FranchiseCategory.Shopping,
        FranchiseCategory.Food,
        FranchiseCategory.Public,
        FranchiseCategory.Entertainment
    };

    /// <summary>
    /// Sorts by target: kingdom-specific perks come before kingdom-wide ones, then categories
    /// follow SORT_ORDER_FRANCHISE_CATEGORY, then kingdoms and franchise types go in descending
    /// enum order. It returns 0 whenever all these keys match, because perk type is never compared.
    /// </summary>
    public static int compare_by_target(AdvisorPerk a, AdvisorPerk b)
    {
        int compare = 0;
        // Example: a has a kingdom and b has none, so the result is -1 and a comes first; when
        // both or neither have a kingdom, the later keys decide.
        if (a.KingdomType == KingdomType.Invalid && b.KingdomType != KingdomType.Invalid)
        {
            return 1;
        }
        else if (a.KingdomType != KingdomType.Invalid && b.KingdomType == KingdomType.Invalid)
        {
            return -1;
        }

        // A category missing from the sort array gets index -1 and so sorts before Invalid.
        compare = Array.IndexOf(SORT_ORDER_FRANCHISE_CATEGORY, a.FranchiseCategory).CompareTo(Array.IndexOf(SORT_ORDER_FRANCHISE_CATEGORY, b.FranchiseCategory));
        if (compare != 0)
        {
            return compare;
        }

        compare = a.KingdomType.CompareTo(b.KingdomType);
        if (compare != 0)
        {
            // Negated so that higher enum values sort first.
            return -compare;
        }
        compare = a.FranchiseType.CompareTo(b.FranchiseType);
        if (compare != 0)
        {
            return -compare;
        }
        return compare;
    }
    #endregion

    public double get_value(int level)
    {
        // Example: with three level values, level 2 reads the third entry and level 3 returns
        // Value.
        if (ListExtensions.is_index_valid(m_level_values, level))
        {
            return m_level_values[level];
        }
        return Value;
    }

    public string get_value_string(int level)
    {
        return IsPercent ? StringDefinitions.build_percent(get_value(level), 0) : StringDefinitions.double_to_string(get_value(level), 2, true);
    }

    public string get_description(int level)
    {
        string format = get_description("{0}");
        string value_string = get_value_string(level);

        // Formats only when the text has a "{0}" slot and exactly one closing brace, because
        // String.Format with a single argument throws on any other placeholder such as "{1}";
        // otherwise the text is returned with its slot unfilled.
        if ((format.IndexOf("{0}") != -1) && (format.IndexOf('}', format.IndexOf('}') + 1) == -1))
        {
            return String.Format(format, value_string);
        }
        else
        {
            return format;
        }
    }

    public string get_description_short(int level)
    {
        // Uses the base display-name key with only the value, leaving out the target and resource
        // names that get_description adds.
        return Localization.Format(StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK[this.PerkType], get_value_string(level));
    }

    public string get_description_verbose(int level)
    {
        string format = get_description_verbose("{0}");
        string value_string = get_value_string(level);

        // Uses the same single-placeholder guard as get_description(int).
        if ((format.IndexOf("{0}") != -1) && (format.IndexOf('}', format.IndexOf('}') + 1) == -1))
        {
            return String.Format(format, value_string);
        }
        else
        {
            return format;
        }
    }

    /// <summary>
    /// The default "{0}" keeps the value slot as a literal placeholder for the level overloads to
    /// fill later. Arguments go value first and target name second, so non-verbose keys must put
    /// the value at index 0.
    /// </summary>
    public string get_description(string value_string = "{0}")
    {
        string key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK[this.PerkType];

        string player_resource_string = get_player_resource_string(false);
        // A perk type that has a player resource name takes priority over every franchise or
        // kingdom target.
        if (!String.IsNullOrEmpty(player_resource_string))
        {
            return Localization.Format(key, value_string, player_resource_string);
        }

        if (this.FranchiseCategory != FranchiseCategory.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_CATEGORY[this.PerkType];
            return Localization.Format(key, value_string, StringDefinitions.DISPLAY_NAMES_FRANCHISE_CATEGORY[this.FranchiseCategory]);
        }
        else if (this.FranchiseType != FranchiseType.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_TYPE[this.PerkType];
            return Localization.Format(key, value_string, StringDefinitions.DISPLAY_NAMES_FRANCHISE[this.FranchiseType]);
        }
        else if (this.KingdomType != KingdomType.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_KINGDOM[this.PerkType];
            return Localization.Format(key, value_string, StringDefinitions.DISPLAY_NAMES_KINGDOM[this.KingdomType]);
        }
        else
        {
            return get_description_aux(key, value_string);
        }
    }

    /// <summary>
    /// In the franchise and kingdom branches, verbose keys take the target name first and the value
    /// second, the reverse of get_description; in the resource and aux branches the value stays
    /// first.
    /// </summary>
    public string get_description_verbose(string value_string = "{0}")
    {
        string key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_VERBOSE[this.PerkType];

        string player_resource_string = get_player_resource_string(true);
        if (!String.IsNullOrEmpty(player_resource_string))
        {
            return Localization.Format(key, value_string, player_resource_string);
        }

        if (this.FranchiseCategory != FranchiseCategory.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_CATEGORY_VERBOSE[this.PerkType];
            return Localization.Format(key, StringDefinitions.DISPLAY_NAMES_FRANCHISE_CATEGORY[this.FranchiseCategory], value_string);
        }
        else if (this.FranchiseType != FranchiseType.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_FRANCHISE_TYPE_VERBOSE[this.PerkType];
            return Localization.Format(key, StringDefinitions.DISPLAY_NAMES_FRANCHISE[this.FranchiseType], value_string);
        }
        else if (this.KingdomType != KingdomType.Invalid)
        {
            key = StringDefinitions.KEYS_DISPLAY_NAME_ADVISOR_PERK_KINGDOM_VERBOSE[this.PerkType];
            return Localization.Format(key, StringDefinitions.DISPLAY_NAMES_KINGDOM[this.KingdomType], value_string);
        }
        else
        {
            return get_description_aux(key, value_string);
        }
    }

    /// <summary>
    /// Fallback for perks with no resource, franchise or kingdom target; it fills in festival,
    /// lucky-event or tier names as each key expects.
    /// </summary>
    private string get_description_aux(string key, string value_string)
    {
        string tier_name = String.Empty;

        if (this.TierType != TierType.Invalid)
        {
            tier_name = StringDefinitions.DISPLAY_NAMES_TIER_TYPE[this.TierType];
        }

        if (this.PerkType == PerkType.RewardCrateCurrencyFestival)
        {
            // Festival crate perks pass the value, then the active festival's name, then the tier
            // name.
            return Localization.Format(key, value_string, StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival], StringDefinitions.DISPLAY_NAMES_TIER_TYPE[this.TierType]);
        }
        else if (String.IsNullOrEmpty(tier_name))
        {
            // Untiered lucky event perks take the event name from an A/B-configured localization
            // key and place it before the value.
            if (this.PerkType == PerkType.LuckyEventPotency)
            {
                return Localization.Format(key, Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value), value_string);
            }
            else
            {
                return Localization.Format(key, value_string);
            }
        }
        else
        {
            // Tiered perks pass the value, then the tier name.
            return Localization.Format(key, value_string, tier_name);
        }
    }

    /// <summary>
    /// Returns the player resource name used in descriptions, or an empty string for perk types
    /// with no resource, which sends the caller on to the target branches.
    /// </summary>
    private string get_player_resource_string(bool is_verbose)
    {
        // Falls back to the active lineage so that perks not bound to a lineage name the
        // currencies currently in play.
        LineageType lineage_type = (m_lineage_type == LineageType.Invalid) ? KingdomManager.ActiveLineage : m_lineage_type;

        switch (this.PerkType)
        {
            case PerkType.GoldEmpireProductPrice:
                return StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[KingdomManager.CURRENCY_SOFT[lineage_type]];
            case PerkType.PrestigePotency:
                return StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[KingdomManager.CURRENCY_PRESTIGE[lineage_type]];
            case PerkType.TapFestivalFrequency:
                return StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[FestivalManager.ActiveCurrencyFestival];
            case PerkType.TapGoldEmpireFrequency:
                return StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[PlayerResourceType.CurrencyGoldEmpire];
            case PerkType.CurrencyPrestigePotency:
            case PerkType.PerkCost:
            case PerkType.PerkRequirement:
                // Verbose text uses the plural resource name for these three perk types; every
                // other case gives the same string in both modes.
                return is_verbose ? StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.CURRENCY_PRESTIGE[lineage_type]] : StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[KingdomManager.CURRENCY_PRESTIGE[lineage_type]];
            default:
                return String.Empty;
        }
    }
}
