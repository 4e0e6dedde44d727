/*
 * Holds one lineage's serialized franchise definitions; Definitions returns that same list rather
 * than a copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

// Collection of Franchise definitions for a single kingdom.
[Serializable]
public class BuildingDefinitionLineageFranchise : DefintionLineageSpecific
{
#region Fields/Properties
    [SerializeField] List< BuildingDefinitionFranchise > m_definitions = null;

    public List< BuildingDefinitionFranchise > Definitions { get { return m_definitions; } }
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
