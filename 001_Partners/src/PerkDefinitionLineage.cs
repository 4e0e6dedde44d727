/*
 * Holds a serialized list of perk prestige entries for one lineage, passes the lineage type to
 * each entry's editor validation, and forwards patching to every entry in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PerkDefinitionLineage : DefintionLineageSpecific
{
    public List<PerkPrestige> Perks
    {
        get { return m_perks; }
    }

    public override void editor_validate()
    {
        m_perks.ForEach(x => x.editor_validate(LineageType));
    }

    public void patch()
    {
        for (int i = 0; i < m_perks.Count; ++i)
        {
            m_perks[i].patch();
        }
    }

    [SerializeField]
    List<PerkPrestige> m_perks;
}
