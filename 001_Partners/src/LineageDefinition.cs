/*
 * Editor-configured data for one lineage: sprite and texture names and a music sound. The display
 * name, unique id and sort weight are all derived from the lineage type, through lookup tables or
 * its enum value.
 */
using System;

using UnityEngine;

//==================================================================================================
//
[Serializable]//==========================
public class LineageDefinition : DefinitionBase
{
    #region Fields
    //==========
    [SerializeField] string        m_sprite_name     = null;
    [SerializeField] string        m_texture_name    = null;
    [SerializeField] LineageType   m_lineage_type    = LineageType.Invalid;
    [SerializeField] SoundType     m_music           = SoundType.Invalid;
    #endregion

    #region Properties
    //==========
    public override string DisplayName
    {
        get { return StringDefinitions.DISPLAY_NAMES_LINEAGE[m_lineage_type]; }
    }

    public override int SortWeight
    {
        get { return (int)m_lineage_type; }
        // Assignments are ignored, so sorting always follows the lineage type's enum value.
        set {}
    }

    public override string UniqueID
    {
        get { return EnumCache.LINEAGE_TYPE[m_lineage_type]; }
    }

    public LineageType LineageType
    {
        get { return m_lineage_type; }
    }

    public SoundType Music
    {
        get { return m_music; }
    }
    #endregion

    #region Methods
    //==========
    public string SpriteName
    {
        get { return m_sprite_name; }
    }

    public string TextureName
    {
        get { return m_texture_name; }
    }
    #endregion
}// LineageDefinition =======================
//==================================================================================================
