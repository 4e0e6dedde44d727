/*
 * Defines a franchise building with its balance numbers, regular tiers and gold-empire (gilded)
 * tiers. setup turns the serialized values, A/B variables and the franchise's index in its lineage
 * into CostBase, UpgradeCoefficient and IncomeBase. get_maturation and get_income combine those
 * values with tier coefficients, perks, prestige and currency multipliers. The gilded methods map
 * gilded levels to tier types through a per-instance cache and price gilded upgrades.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

// Definition for the player Franchise.
[Serializable]
public class BuildingDefinitionFranchise : BuildingDefinitionBase
{
#region Fields/Properties
    [SerializeField] FranchiseType m_franchise_type = FranchiseType.Invalid;
    [SerializeField] FranchiseCategory m_franchise_category = FranchiseCategory.Invalid;
    [SerializeField] double m_cost_base = 0d;
    [SerializeField] double m_cost_coefficient = 0d;
    [SerializeField] double m_income_base = 0d;
    [SerializeField] double m_gilded_cost_base = 0d;
    [SerializeField] double m_gilded_cost_coefficient = 1d;
    [SerializeField] double m_maturation_base = 0d;
    [SerializeField] double m_upgrade_coefficient_base = 0d;
    [SerializeField] double m_upgrade_coefficient_decay = 0d;
    [SerializeField] string m_sprite_name = null;
    [SerializeField] TierFranchise[] m_tiers = null;
    [SerializeField] TierGoldEmpire[] m_tiers_gold_empire = null;

    /// <summary>
    /// Floor for maturation, so repeated division by coefficients never reaches zero.
    /// </summary>
    public const double MIN_MATURATION = 1e-308d;

    public double MaturationBase { get { return m_maturation_base; } }
    public double IncomeBase { get; private set; }
    /// <summary>
    /// Read from the last gold-empire tier, so that array is expected in ascending level order; the
    /// value is 0 when the array is empty.
    /// </summary>
    public int MaxGildedLevel { get { return ( m_tiers_gold_empire.Length == 0 ) ? 0 : m_tiers_gold_empire.last().Level; } }

    public int IndexInLineage { get; private set; }
    public FranchiseType FranchiseType { get { return m_franchise_type; } }
    public FranchiseCategory FranchiseCategory { get { return m_franchise_category; } }
    public TierFranchise[] Tiers { get { return m_tiers; } }
    public TierGoldEmpire[] TiersGoldEmpire { get { return m_tiers_gold_empire; } }
    public override BuildingType BuildingType { get { return BuildingType.Franchise; } }
    public override string DisplayName { get { return StringDefinitions.DISPLAY_NAMES_FRANCHISE[ FranchiseType ]; } }
    public override string SpriteIcon { get { return m_sprite_name; } }
    public override int SortWeight { get { return (int)m_franchise_type; } set {} }
    public override string UniqueID { get { return EnumCache.FRANCHISE_TYPE[ m_franchise_type ]; } }
    public override TierBase[] TiersBase { get { return Tiers; } }
#endregion

#region Interface
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        Array.ForEach( m_tiers, x =>
        {
        } );

        Array.ForEach( m_tiers_gold_empire, x =>
        {
        } );

        // Lineage, kingdom and sprite name are all derived from the franchise type here, which
        // overwrites their serialized values on each validation.
        m_lineage_type = KingdomManager.get_lineage_type( m_franchise_type );
        m_kingdom_type = KingdomManager.get_kingdom_type( m_franchise_type );

        m_editor_display_name = string.Format( "[{0}] {1}", m_kingdom_type, m_editor_display_name );
        m_sprite_name = "IconFranchise_" + EnumCache.FRANCHISE_TYPE[ m_franchise_type ];

        if ( validate_filenames == false )
        {
            return;
        }

        // Two-digit type number: type 7 gives "07", so assets named "Franchise07" become
        // "Franchise_" plus the type's cached name. A second pass then turns "_Franchise_" into
        // "Franchise_".
        string franchise_id = ( (int)m_franchise_type ).ToString( "00" );
        GameHelperTycoon.rename_all_assets( "Franchise"+franchise_id, "Franchise_" + EnumCache.FRANCHISE_TYPE[ m_franchise_type ] );
        GameHelperTycoon.rename_all_assets( "_Franchise_", "Franchise_" );

        string folder = WorldObjectFranchise.get_file_name( m_franchise_type );
    }

    /// <summary>
    /// Divides MaturationBase by the maturation coefficient of each tier up to the current one,
    /// then by the maturation perk total, skipping coefficients that are not positive. For example,
    /// base 10, tier coefficients 1, 2, 2 at tier 2 and a perk total of 2 give 1.25. Levels of 0 or
    /// less give tier -1, so only the perk applies.
    /// </summary>
    public double get_maturation( int level, KingdomType kingdom_type )
    {
        // Defaults
        double maturation = MaturationBase;

        // Serialized tiers coefficient
        int tier = get_tier( level );
        for ( int i = 0; i <= tier; i++ )
        {
            if ( Tiers.is_index_valid( i ) == false ) { continue; }

            double coefficient = Tiers[ i ].MaturationCoefficient;
            if ( coefficient > 0d ) { maturation /= coefficient; }

            // Stops early once the floor is hit, since further division can only go lower.
            if ( maturation <= MIN_MATURATION ) { return MIN_MATURATION; }
        }

        // Skills coefficients
        double maturation_coefficient = PerkManager.get_total_value( PerkType.Maturation, m_lineage_type, kingdom_type, this );
        if ( maturation_coefficient > 0d ) { maturation /= maturation_coefficient; }

        return Math.Max( MIN_MATURATION, maturation );
    }

    // Income per second, without pending income bonuses.
    public double get_income( int level, int gilded_level, KingdomType kingdom_type )
    {
        // Base formula
        double income = IncomeBase * level;

        // Prestige bonus
        income += income * PlayerManager.get_prestige_income_bonus( m_lineage_type );

        // Perks
        double bonus = PerkManager.get_total_value( PerkType.Income, m_lineage_type, kingdom_type, this );
        // A perk total of zero or near zero is skipped rather than zeroing the income.
        if ( bonus > double.Epsilon ) { income *= bonus; }

        // Special (mail Dog ,Kitty , Bunny ) multiplier, if owned.
        PlayerResourceType currency = KingdomManager.INCOME_MULTIPLIER[ m_lineage_type ];
        double specialCoefficient = PlayerResourceManager.get_amount( currency );
        // Only amounts above 1 multiply, so holding one or none of the lineage's multiplier
        // currency leaves income unchanged.
        if ( specialCoefficient > 1d ) { income *= specialCoefficient; }

        // Gilded S&M (If active)
        if ( gilded_level > 0 ) { income *= 1d + ( gilded_level * GoldEmpireManager.IncomeCoefficient ); }

        // For example, IncomeBase 2 at level 10 gives 20. A 0.5 prestige bonus makes 30, a perk
        // total of 2 makes 60 and a currency amount of 3 makes 180. Gilded level 2 with an income
        // coefficient of 0.5 then doubles that to 360.
        return income;
    }

    /// <summary>
    /// Cost grows geometrically: base 100 with coefficient 1.5 gives 225 for target level 3. The
    /// first level of a new gilded tier also takes that tier's milestone coefficient and, only when
    /// it lies strictly between 0 and 1, the advisor milestone discount. The result is rounded up.
    /// </summary>
    public double get_gilded_upgrade_cost( int target_level )
    {
        if ( target_level <= 0 )
        {
            return 0d;
        }

        double result = m_gilded_cost_base * Math.Pow( m_gilded_cost_coefficient, target_level - 1 );

        if ( is_end_of_gilded_tier( target_level - 1 ) )
        {
            result *= get_gilded_milestone_coefficient( target_level );

            double soup_bonus = AdvisorManager.get_total_value( PerkType.GoldEmpireMilestoneCost, LineageType, KingdomType, this );
            if ( soup_bonus > 0d && soup_bonus < 1d )
            {
                result *= soup_bonus;
            }
        }

        return Math.Ceiling( result );
    }

    /// <summary>
    /// Per-instance cache from gilded level to tier type, filled by get_gilded_tier and never
    /// cleared.
    /// </summary>
    private Dictionary< int, TierType > m_gilded_level_to_tier = new Dictionary< int, TierType >();

    public TierType get_gilded_tier( int gilded_level )
    {
        TierType result = TierType.None;

        // Each tier covers its own Level up to the next tier's Level, and the last tier has no
        // upper bound, so tiers must be in ascending order. For example, with Gold at 1 and
        // Platinum at 10, level 5 is Gold, level 10 is Platinum, and level 0 stays None.
        if ( m_gilded_level_to_tier.TryGetValue( gilded_level, out result ) == false )
        {
            // If not filled : For each tier (not including last one) : check gilded level is between my level and next
            for ( int i = 0; i < m_tiers_gold_empire.Length; i++ )
            {
                TierGoldEmpire tier0 = m_tiers_gold_empire.value_or_default( i );
                TierGoldEmpire tier1 = m_tiers_gold_empire.value_or_default( i+1 );

                if ( gilded_level >= tier0.Level && gilded_level < ( tier1 == null ? int.MaxValue : tier1.Level ) )
                {
                    result = tier0.TierType;
                    break;
                }
            }

            m_gilded_level_to_tier[ gilded_level ] = result;
        }

        return result;
    }

    /// <summary>
    /// Returns the starting level of the first tier with that type, or 0 when no tier has it.
    /// </summary>
    public int get_gilded_level( TierType tier_type )
    {
        for ( int i = 0; i < m_tiers_gold_empire.Length; i++ )
        {
            if ( tier_type == m_tiers_gold_empire[i].TierType ) { return m_tiers_gold_empire[i].Level; }
        }

        return 0;
    }

    public bool is_end_of_gilded_tier( int gold_level )
    {
        // True on the last level of a gilded tier, for example level 9 when Platinum starts at 10.
        return get_gilded_tier( gold_level ) != get_gilded_tier( gold_level + 1 );
    }

    public double get_gilded_milestone_coefficient( int gilded_level )
    {
        // Levels of 0 or less, and tier types that no entry carries, such as None, give 0.
        if ( gilded_level <= 0 ) { return 0d; }

        TierType tier_type = get_gilded_tier( gilded_level );

        for ( int i = 0; i < m_tiers_gold_empire.Length; i++ )
        {
            TierGoldEmpire tier = m_tiers_gold_empire[ i ];
            if ( tier.TierType == tier_type ) { return tier.MilestoneCoefficient; }
        }

        return 0d;
    }
#endregion

#region Implementation
    [Conditional("UNITY_EDITOR")]
    public void set_tiers( TierFranchise[] tiers )
    {
        m_tiers = tiers;
    }

    /// <summary>
    /// Uses m_lineage_type for the currency and for every A/B lookup, so it must already hold the
    /// franchise's lineage. Each value takes the larger of its serialized number and its A/B
    /// variable. For example, cost base 100, coefficient 2 and index 3 give 800; upgrade base 0.9
    /// with decay 0.05 at index 3 gives 0.75.
    /// </summary>
    public void setup( int index_in_lineage, double income_base )
    {
        PlayerResourceType currency = KingdomManager.CURRENCY_SOFT[ m_lineage_type ];
        double cost_base = Math.Max( m_cost_base, GameHelperTycoon.get_float( ABVariables.GAME_BALANCE_FRANCHISE_COST_BASE, m_lineage_type ) );
        double cost_coefficient = Math.Max( m_cost_coefficient, GameHelperTycoon.get_float( ABVariables.GAME_BALANCE_FRANCHISE_COST_COEFFICIENT, m_lineage_type ) );
        CostBase = new PlayerResourceChangeData( currency, ( cost_base * Math.Pow( cost_coefficient, index_in_lineage ) ) );

        double upgrade_coefficient_base = Math.Max( m_upgrade_coefficient_base, GameHelperTycoon.get_float( ABVariables.GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_BASE, m_lineage_type ) );
        double upgrade_coefficient_decay = Math.Max( m_upgrade_coefficient_decay, GameHelperTycoon.get_float( ABVariables.GAME_BALANCE_FRANCHISE_UPGRADE_COEFFICIENT_DECAY, m_lineage_type ) );
        UpgradeCoefficient = upgrade_coefficient_base - ( upgrade_coefficient_decay * index_in_lineage );

        IncomeBase = Math.Max( m_income_base, income_base );
        IndexInLineage = index_in_lineage;
    }
#endregion

#region Classes
    [Serializable]
    public class TierFranchise : TierBase
    {
        /// <summary>
        /// Divisor that get_maturation applies for this tier; the default of 1 leaves maturation
        /// unchanged.
        /// </summary>
        [SerializeField] double m_maturation_coefficient = 1d;

        public double MaturationCoefficient { get { return m_maturation_coefficient; } }

        [Conditional("UNITY_EDITOR")]
        public void load( int level, double milestone_coefficient, double maturation_coefficient )
        {
            base.load( level, milestone_coefficient );
            m_maturation_coefficient = maturation_coefficient;
        }
    }

    [Serializable]
    public class TierGoldEmpire : DefinitionBase
    {
        [SerializeField] int m_level = 0;
        [SerializeField] TierType m_tier_type = TierType.Invalid;
        [SerializeField] double m_milestone_coefficient = 1d;

        public override int SortWeight { get { return m_level; } set {} }
        public override string UniqueID { get { return string.Empty; } }
        public TierType TierType { get { return m_tier_type; } }
        public int Level { get { return m_level; } }
        public double MilestoneCoefficient { get { return m_milestone_coefficient; } }

        public override void editor_validate()
        {
            // No other validation for now
            switch( m_tier_type )
            {
                case TierType.Gold:
                case TierType.Platinum:
                case TierType.None:
                    break;

                // Any other type, including the Invalid default, is forced to None.
                default:
                    m_tier_type = TierType.None;
                    break;
            }

            m_editor_display_name = EnumCache.TIER_TYPE[ m_tier_type ];
        }
    }
#endregion
}
