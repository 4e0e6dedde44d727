/*
 * Groups the kingdom definitions of one lineage and forwards editor validation to each of them.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;

//==================================================================================================
//
[Serializable]//==========================
public class KingdomDefinitionLineage : DefintionLineageSpecific
{
    #region Fields
    //==========
    [SerializeField] List<KingdomDefinition> m_definitions = null;
    #endregion

    #region Properties
    //==========
    public List<KingdomDefinition> Definitions
    {
        get { return m_definitions; }
    }
    #endregion

    #region Methods
    //==========
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        // Passes the rename flag through unchanged; because this method is Conditional on
        // UNITY_EDITOR, calls to it are dropped outside editor builds.
        m_definitions.ForEach( x =>
        {
            x.editor_validate( validate_filenames );
        } );
    }
    #endregion
}// KingdomDefinitionLineage ================
//==================================================================================================
