/*
 * Holds one lineage's serialized house definitions; Definitions returns that same list rather than
 * a copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

// Collection of House definitions for a single kingdom.
[Serializable]
public class BuildingDefinitionLineageHouse : DefintionLineageSpecific
{
#region Fields/Properties
    [SerializeField] List< BuildingDefinitionHouse > m_definitions = null;
    public List< BuildingDefinitionHouse > Definitions { get { return m_definitions; } }
#endregion

#region Interface
    /// <summary>
    /// Editor-only hook: calls compile away unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void editor_validate( bool validate_filenames )
    {
        m_definitions.ForEach( x =>
        {
        } );
    }
#endregion
}
