/*
 * Maps each kingdom type to the advisor assigned to it in the gold empire lineage, and get_advisor
 * resolves a kingdom type to a live advisor through AdvisorManager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//==================================================================================================
//
[Serializable]//==========================
public class GoldEmpireLineageDefinition : DefintionLineageSpecific
{
    /// <summary>
    /// One kingdom-to-advisor pairing, sorted by the kingdom type's enum value.
    /// </summary>
    [Serializable]
    public class AdvisorDefinition : DefinitionBase
    {
        #region Fields
        //==========
        [SerializeField] private string       m_unique_id     = null;
        [SerializeField] private KingdomType  m_kingdom_type  = KingdomType.Invalid;
        #endregion

        #region Properties
        //==========
        public override string UniqueID { get { return m_unique_id; } }
        public override int    SortWeight { get { return (int)m_kingdom_type; } set {} }

        public KingdomType KingdomType { get { return m_kingdom_type; } }
        #endregion

        #region Methods
        //==========
        public override void editor_validate()
        {
            // Resolves the stored id through the editor-side advisor lookup; the label reads
            // "[kingdom] name", or uses "ERROR" in place of the name when no advisor is found.
            AdvisorBase advisor        = AdvisorManager.editor_get_advisor( m_unique_id );
            m_editor_display_name      = string.Format( "[{0}] {1}", EnumCache.KINGDOM_TYPE[ m_kingdom_type ], ( advisor != null ) ? advisor.DisplayNameSimplified : "ERROR" );
            // When the advisor is found, its own UniqueID replaces the stored id; otherwise the
            // stored id is kept unchanged.
            m_unique_id                = ( advisor != null ) ? advisor.UniqueID : m_unique_id;
        }
        #endregion
    }

    #region Fields
    //==========
    [SerializeField] private List<AdvisorDefinition> m_advisor_definitions = null;
    #endregion

    #region Properties
    //==========
    public List<AdvisorDefinition> AdvisorsUniqueIDs => m_advisor_definitions;
    #endregion

    #region Methods
    //==========
    public override void editor_validate()
    {
        m_advisor_definitions.ForEach( x =>
        {
        }  );

        for ( int i = 1; i < EnumList.KINGDOM_TYPE.Length; ++i )
        {
            KingdomType kingdom_type = EnumList.KINGDOM_TYPE[i];
            if ( m_advisor_definitions.FindAll( x => x.KingdomType == kingdom_type ).Count > 1 )
            {
            }
        }
    }

    /// <summary>
    /// Linear search: the first definition with a matching kingdom type decides, and null is
    /// returned when none matches.
    /// </summary>
    public AdvisorBase get_advisor( KingdomType kingdom_type )
    {
        for ( int i = 0; i < m_advisor_definitions.Count; ++i )
        {
            AdvisorDefinition definition = m_advisor_definitions[i];
            if ( definition.KingdomType == kingdom_type )
                return AdvisorManager.get_advisor( definition.UniqueID );
        }

        return null;
    }
    #endregion
}// GoldEmpireLineageDefinition =============
//==================================================================================================
