/*
 * Holds the editor-configured data of one kingdom: its type, sprite name and debug-only flag, with
 * the display name and unique id read from tables keyed by the type. In editor builds,
 * editor_validate regenerates the sprite name and can rename the kingdom's assets to names built
 * from a prefix and the type's cached string.
 */
using System;
using System.Diagnostics;

using UnityEngine;

//==================================================================================================
//
[Serializable]//==========================
public class KingdomDefinition : DefintionLineageSpecific
{
    public const int NUM_BUILDINGS = 5;
    public const int INDEX_HOUSE   = 0;

    #region Fields
    //==========
    [SerializeField] bool          m_debug_only  = false;
    [SerializeField] string        m_sprite_name = null;
    [SerializeField] KingdomType   m_kingdom_type = KingdomType.Invalid;
    #endregion

    #region Properties
    //==========
    public bool IsDebugOnly
    {
        get { return m_debug_only; }
    }

    public override string DisplayName
    {
        get { return StringDefinitions.DISPLAY_NAMES_KINGDOM[m_kingdom_type]; }
    }

    public override int SortWeight
    {
        get { return (int)m_kingdom_type; }
        // Assignments are ignored; the weight always follows the kingdom type's enum value.
        set {}
    }

    public override string UniqueID
    {
        get { return EnumCache.KINGDOM_TYPE[m_kingdom_type]; }
    }

    public KingdomType KingdomType
    {
        get { return m_kingdom_type; }
    }

    public String SpriteName
    {
        get { return m_sprite_name; }
    }
    #endregion

    #region Methods
    //==========
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        // Because of the Conditional attribute, calls are removed from builds where UNITY_EDITOR
        // is not defined. The sprite name is rewritten on every call, before the rename flag is
        // checked.
        m_sprite_name                  = "IconKingdom_" + EnumCache.KINGDOM_TYPE[m_kingdom_type];
        // Two-digit numeric form of the enum value: 3 becomes "03", and 12 stays "12".
        string kingdom_type_standard  = ((int)m_kingdom_type).ToString("00");
        string kingdom_type_new       = EnumCache.KINGDOM_TYPE[m_kingdom_type];

        if ( validate_filenames == false )
            return;

        // Each rename pairs a prefix with either the cached type string or the two-digit number,
        // and several map to the same target: for a type with value 3, both "Kingdom03" and
        // "Kingdom" plus its type string become "Kingdom_" plus the type string.
        GameHelperTycoon.rename_all_assets( "City"    + kingdom_type_new,      "Kingdom_" + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "City"    + kingdom_type_standard, "Kingdom_" + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "Kingdom" + kingdom_type_new,      "Kingdom_" + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "Kingdom" + kingdom_type_standard, "Kingdom_" + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "FranchiseKingdom" +       kingdom_type_standard, "Franchise_"       + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "FranchiseKingdomGold" +   kingdom_type_standard, "FranchiseGold_"   + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "FranchiseKingdomPlatinum" +   kingdom_type_standard, "FranchisePlatinum_"   + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "KingdomUnpurchased" +     kingdom_type_standard, "KingdomUnpurchased_" + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "HouseKingdom" +           kingdom_type_standard, "House_"           + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "_FranchiseKingdom_" + kingdom_type_new, "Franchise_"           + kingdom_type_new );
        GameHelperTycoon.rename_all_assets( "_HouseKingdom_" + kingdom_type_new, "House_"               + kingdom_type_new );
    }
    #endregion
}// KingdomDefinition =======================
//==================================================================================================
