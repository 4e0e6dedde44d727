/*
 * Defines a house for one kingdom: identity, display name, sort order and lineage all follow the
 * kingdom type. Tiers come from the serialized TierHouse array, and setup fixes the base cost in
 * the lineage's soft currency.
 */
using System;
using System.Diagnostics;
using UnityEngine;

// Definition for the player houses.
[Serializable]
public class BuildingDefinitionHouse : BuildingDefinitionBase
{
#region Fields/Properties
    [SerializeField] TierHouse[] m_tiers = null;
    public TierHouse[] Tiers { get { return m_tiers; } }

    public override BuildingType BuildingType { get { return BuildingType.House; } }
    public override string DisplayName { get { return StringDefinitions.DISPLAY_NAMES_KINGDOM[ m_kingdom_type ]; } }
    public override string UniqueID { get { return EnumCache.KINGDOM_TYPE[ m_kingdom_type ]; } }
    public override string SpriteIcon { get { return "IconHouse"; } }
    public override int SortWeight { get { return (int)m_kingdom_type; } set {} }
    public override TierBase[] TiersBase { get { return m_tiers; } }
#endregion

#region Interface
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        m_lineage_type = KingdomManager.get_lineage_type( m_kingdom_type );

        m_editor_display_name = string.Format( "[{0}] {1}", m_kingdom_type, m_editor_display_name );

        if ( validate_filenames == false )
        {
            return;
        }

        // Kingdom 3 gives "03", so "House03" assets become "House_" plus the kingdom's cached name
        // before "_House_" becomes "House_".
        string house_id = ( (int)m_kingdom_type ).ToString( "00" );
        GameHelperTycoon.rename_all_assets( "House"+house_id, "House_" + EnumCache.KINGDOM_TYPE[ m_kingdom_type ] );
        GameHelperTycoon.rename_all_assets( "_House_", "House_" );

        string folder = WorldObjectHouse.get_file_name( m_kingdom_type );
    }

    /// <summary>
    /// Reads m_lineage_type, which editor_validate derives from the kingdom, to pick the currency.
    /// </summary>
    public void setup( double cost )
    {
        CostBase = new PlayerResourceChangeData( KingdomManager.CURRENCY_SOFT[ m_lineage_type ], cost );
    }
#endregion

#region Classes
    [Serializable]
    public class TierHouse : TierBase
    {
        /// <summary>
        /// Income bonus serialized per house tier and exposed through IncomeBonus.
        /// </summary>
        [SerializeField] double m_income_bonus = 0d;

        public double IncomeBonus { get { return m_income_bonus; } }
    }
#endregion
}
