/*
 * Holds one lineage's serialized advisor definitions and lets editor code find an advisor by
 * unique id through GameHelperTycoon.get_advisor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UI.Partners;
using UnityEngine;

[Serializable]
public class AdvisorDefinitionLineage : DefintionLineageSpecific
{
#region Fields/Properties
    [SerializeField] List< AdvisorBase > m_advisors = null;
    public List< AdvisorBase > Advisors { get { return m_advisors; } }
#endregion

#region Interface
    /// <summary>
    /// Because of the Conditional attribute, calls compile away unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        m_advisors.ForEach( x =>
        {
        } );
    }

    public AdvisorBase editor_get_advisor( string unique_id )
    {
        return GameHelperTycoon.get_advisor( m_advisors, unique_id );
    }
#endregion
}
