/*
 * Base for definitions keyed by lineage: the lineage's cached enum name is the ID and display
 * name, Invalid shows as "Global", and the enum value sets the sort order.
 */
using UnityEngine;

using System;

[Serializable]
public abstract class DefintionLineageSpecific : DefinitionBase
{
	[SerializeField] protected LineageType m_lineage_type = LineageType.Invalid;

	public override string UniqueID
	{
		get { return EnumCache.LINEAGE_TYPE[m_lineage_type]; }
	}

	public override int SortWeight
	{
		get { return (int)m_lineage_type; }
		set { }
	}

	public override string DisplayName
	{
		get { return m_lineage_type == LineageType.Invalid ? "Global" : UniqueID; }
	}

	public LineageType LineageType
	{
		get { return m_lineage_type; }
	}
}
