/*
 * Shared base for building definitions that maps a building level to an index in TiersBase, which
 * subclasses supply. From that index it derives tier ends, milestone coefficients and a visual
 * tier count. get_tier is the core lookup and caches its results per instance; CostBase and
 * UpgradeCoefficient are only set by subclasses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

// Base definition for the player buildings.
[Serializable]
public abstract class BuildingDefinitionBase : DefintionLineageSpecific
{
#region Fields/Properties
    [SerializeField] protected ResourceID m_world_object_id = null;
    [SerializeField] protected KingdomType m_kingdom_type = KingdomType.Invalid;

    /// <summary>
    /// Filled by get_tier and never cleared, so tiers changed after the first lookups keep the old
    /// mapping.
    /// </summary>
    private Dictionary< int, int > m_level_to_tier = new Dictionary< int, int >();

    public PlayerResourceChangeData CostBase { get; protected set; } // Base cost of an upgrade for the building. Must scale with each building.
    public double UpgradeCoefficient { get; protected set; } // On each upgrade, a Building's built up will be increased by a percentage (90% on 3rd house is 90*0.85=76.5).
    public KingdomType KingdomType { get { return m_kingdom_type; } } // KingdomType this Building is related to;
    public virtual BuildingType BuildingType { get { return BuildingType.Invalid; } }
    public ResourceID WorldObjectID { get { return m_world_object_id; } }
    public virtual TierBase[] TiersBase { get { return null; } }
    public abstract string SpriteIcon { get; }
#endregion

#region Interface
    public int get_tier( int level )
    {
        if ( level <= 0 ) { return -1; }

        int tier = 0;

        if ( m_level_to_tier.TryGetValue( level, out tier ) == false )
        {
            // Counts the tiers already reached and uses that count minus one as the index, so
            // TiersBase must be in ascending Level order. For example, with tier levels 0, 25 and
            // 50, level 30 matches two tiers and gives tier 1. A null TiersBase makes FindAll
            // throw.
            tier = Mathf.Max( 0, Array.FindAll( TiersBase, x => level >= x.Level ).Length - 1 );
            m_level_to_tier[ level ] = tier;
        }

        return tier;
    }

    // Last level only
    public bool is_end_of_tier( int level )
    {
        // True on the last level of a tier. For example, with tiers at 0 and 25, level 24 gives
        // tier 0 and level 25 gives tier 1.
        return get_tier( level ) < get_tier( level + 1 );
    }

    public double get_milestone_coefficient( int level )
    {
        int tier = get_tier( level );
        return ( TiersBase.is_index_valid( tier ) ) ? TiersBase[ tier ].MilestoneCoefficient : 0d;
    }

    public int get_visual_tier( int level )
    {
        if ( level == 0 ){ return 0; }

        int n = 0;
        // Starts at index 1 and counts reached mega milestones, skipping ordinary tiers and
        // stopping at the first mega milestone not reached. For example, tiers 0, 25[M], 50 and
        // 100[M] at level 60 give 1.
        for ( int i = 1; i < TiersBase.Length; i++ )
        {
            if ( TiersBase[ i ].IsMegaMilestone )
            {
                if ( level >= TiersBase[ i ].Level ) { n++; }
                else { break; }
            }
        }

        return n;
    }
#endregion

#region Classes
    [Serializable]
    public class TierBase : DefinitionBase
    {
        [SerializeField] int m_level = 0;
        [SerializeField] bool m_is_mega_milestone = false;  // For visual upgrades
        [SerializeField] double m_milestone_coefficient = 1d;

        public override int SortWeight { get { return m_level; } set {} }
        public override string UniqueID { get { return string.Empty; } }
        public int Level { get { return m_level; } }
        public bool IsMegaMilestone { get { return m_is_mega_milestone; } }
        public double MilestoneCoefficient { get { return m_milestone_coefficient; } }

        [Conditional("UNITY_EDITOR")]
        public void load( int level, double milestone_coefficient )
        {
            m_level = level;
            m_milestone_coefficient = milestone_coefficient;
        }

        [Conditional("UNITY_EDITOR")]
        public void editor_validate( int index )
        {
            // Produces names such as "[M] Tier: 003 | Level: 50".
            m_editor_display_name = string.Format( "{0}Tier: {1} | Level: {2}", ( m_is_mega_milestone ? "[M] " : string.Empty ), index.ToString( "000" ), m_level );
        }
    }
#endregion
}
