/*
 * Serializable resource id that ties a maturation visual effect type to a lineage and a maturation
 * threshold, and exposes all three through read-only properties.
 */
using System;
using UnityEngine;

[Serializable]
public class VisualEffectMaturationResourceID : DefinitionResourceID
{
	#region Public Serialize Field

	[SerializeField] private double m_maturation_threshold = 0f;
	[SerializeField] private LineageType m_lineage_type = LineageType.Invalid;
	[SerializeField] private VisualEffectMaturationType m_visual_effect_type = VisualEffectMaturationType.Invalid;

	#endregion Public Serialize Field

	#region Properties

	public VisualEffectMaturationType VisualEffectType
	{
		get { return m_visual_effect_type; }
	}

	public LineageType LineageType
	{
		get { return m_lineage_type; }
	}

	public double MaturationThreshold
	{
		get { return m_maturation_threshold; }
	}

	#endregion Properties

	#region Public Methods

	public override void editor_validate()
	{
		// The editor name shows the lineage in brackets, then the effect type, then the threshold
		// to three decimals. For example, a threshold of 2.5 appears as 2.500 after a colon.
		m_editor_display_name = string.Format("[{0}] {1} : {2}", m_lineage_type, m_visual_effect_type, m_maturation_threshold.ToString("N3"));
	}

	#endregion Public Methods
}
